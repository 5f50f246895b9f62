/*
 * Builds Tyto's body by cloning the host's Commando prefab and attaching the Tyto model with an
 * Animator and one hit box group. It then swaps the stock skills for three new slots and registers
 * the body, survivor, skill definitions and families in ContentPacks.contentPack. Initialize
 * assigns bodyPrefab before it calls CreateSkill, because CreateSkill adds its components to that
 * prefab.
 */
using EntityStates;
using R2API;
using RoR2;
using RoR2.Skills;
using TytoMod.SkillStates;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace TytoMod.Modules.Survivors
{
    internal class MyCharacter
    {
        internal static GameObject bodyPrefab;

        /// <summary>
        /// Every token is this prefix plus a suffix, for example prefix + "UTILITY_BLUR" + "_NAME".
        /// </summary>
        private const string prefix = TytoPlugin.DEVELOPER_PREFIX + "_TYTO_BODY_";

        internal void Initialize()
        {
            bodyPrefab = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/Commando/CommandoBody.prefab").WaitForCompletion().InstantiateClone("TytoBody");
            bodyPrefab.GetComponent<CharacterBody>().baseNameToken = prefix + "NAME";

            GameObject model = Object.Instantiate(Assets.mainAssetBundle.LoadAsset<GameObject>("mdlTyto"));
            model.transform.parent = bodyPrefab.transform;
            model.AddComponent<Animator>();
            bodyPrefab.GetComponent<ModelLocator>().modelTransform = model.transform;

            Transform hitBox = new GameObject("BlurStrikeHitbox").transform;
            hitBox.parent = model.transform;
            // In the model's local space the box spans x −3..3, y −1..3 and z −1..7, so it reaches
            // 7 m in front of the model origin.
            hitBox.localPosition = new Vector3(0f, 1f, 3f);
            hitBox.localScale = new Vector3(6f, 4f, 8f);
            HitBoxGroup hitBoxGroup = model.AddComponent<HitBoxGroup>();
            hitBoxGroup.groupName = "BlurStrike";
            hitBoxGroup.hitBoxes = new HitBox[] { hitBox.gameObject.AddComponent<HitBox>() };

            // DestroyImmediate removes the cloned Commando skills at once. Only the slots created
            // below remain, and primary is left empty.
            foreach (GenericSkill skill in bodyPrefab.GetComponents<GenericSkill>()) Object.DestroyImmediate(skill);
            SkillLocator skillLocator = bodyPrefab.GetComponent<SkillLocator>();
            skillLocator.primary = null;
            // The variant order fixes the indices that defaultVariantIndex picks: 0 is
            // SwoopComplete and 1 is SwoopWindup.
            skillLocator.secondary = CreateSkill(CreateSkillDef<SwoopComplete>("SECONDARY_SWOOP", "Body"), CreateSkillDef<SwoopWindup>("SECONDARY_SWOOPWINDUP", "Body"));
            skillLocator.utility = CreateSkill(CreateSkillDef<Blur>("UTILITY_BLUR", "Body"));
            // Whirlwind runs on the Weapon machine, so it can overlap the Body machine's states.
            skillLocator.special = CreateSkill(CreateSkillDef<Whirlwind>("SPECIAL_WHIRLWIND", "Weapon"));

            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.bodyPrefab = bodyPrefab;
            // R2API's InstantiateClone with false makes the display copy without registering it
            // for networking.
            survivorDef.displayPrefab = model.InstantiateClone("TytoDisplay", false);
            survivorDef.displayNameToken = prefix + "NAME";
            survivorDef.descriptionToken = prefix + "DESCRIPTION";

            ContentPacks.contentPack.bodyPrefabs.Add(new GameObject[] { bodyPrefab });
            ContentPacks.contentPack.survivorDefs.Add(new SurvivorDef[] { survivorDef });
        }

        /// <summary>
        /// The definition's name and skillName are both the state's class name, and the new
        /// definition is added to the content pack.
        /// </summary>
        private static SkillDef CreateSkillDef<T>(string token, string stateMachine) where T : EntityState
        {
            SkillDef skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.name = skillDef.skillName = typeof(T).Name;
            skillDef.skillNameToken = prefix + token + "_NAME";
            skillDef.skillDescriptionToken = prefix + token + "_DESCRIPTION";
            skillDef.activationState = new SerializableEntityStateType(typeof(T));
            skillDef.activationStateMachineName = stateMachine;
            ContentPacks.contentPack.skillDefs.Add(new SkillDef[] { skillDef });
            return skillDef;
        }

        private static GenericSkill CreateSkill(params SkillDef[] skillDefs)
        {
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            // Makes one variant per definition, in the order given.
            skillFamily.variants = System.Array.ConvertAll(skillDefs, skillDef => new SkillFamily.Variant { skillDef = skillDef });
            ContentPacks.contentPack.skillFamilies.Add(new SkillFamily[] { skillFamily });
            GenericSkill skill = bodyPrefab.AddComponent<GenericSkill>();
            // The family is set on the field directly on the new component, which is added to the
            // shared bodyPrefab.
            skill._skillFamily = skillFamily;
            return skill;
        }
    }
}
