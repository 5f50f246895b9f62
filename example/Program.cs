// The host's part: plays the game around the plug-in, presses Tyto's skills, prints what came back.
using System;
using System.Collections;
using System.Linq;
using KinematicCharacterController;
using RoR2;
using RoR2.ContentManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;
using static System.Console;

public class Idle : EntityStates.BaseState { }
/// <summary>
/// Each instance records itself on Awake, so last is always the newest indicator, and Main reads it
/// for the swoop marker position.
/// </summary>
public class AreaIndicator : MonoBehaviour { public static AreaIndicator last; void Awake() => last = this; }

public static class Host
{
    public static ContentPack pack = new();
    /// <summary>
    /// The enemy stands 12 m ahead on the Monster team, so it counts as a foe for Tyto's attacks.
    /// </summary>
    public static GameObject tyto, enemy = new("Lemurian");
    public static CharacterBody body => tyto.GetComponent<CharacterBody>();
    public static InputBankTest input => tyto.GetComponent<InputBankTest>();
    public static SkillLocator skills => tyto.GetComponent<SkillLocator>();
    public static Vector3 velocity => tyto.GetComponent<CharacterMotor>().velocity;
    /// <summary>
    /// Gives the class name of the current state of the named machine, "Body" by default, for
    /// printing.
    /// </summary>
    public static string State(string machine = "Body") => EntityStateMachine.FindByCustomName(tyto, machine).state.GetType().Name;

    static Host()
    {
        var commando = new GameObject("CommandoBody");
        // The four GenericSkill copies fill the usual four slots. The plug-in destroys them all on
        // its clone.
        foreach (var type in new[] { typeof(CharacterBody), typeof(CharacterMotor), typeof(KinematicCharacterMotor), typeof(CharacterDirection), typeof(InputBankTest), typeof(TeamComponent), typeof(ModelLocator), typeof(SkillLocator), typeof(GenericSkill), typeof(GenericSkill), typeof(GenericSkill), typeof(GenericSkill) })
            commando.AddComponent(type);
        (commando.GetComponent<CharacterBody>().baseMoveSpeed, commando.GetComponent<CharacterBody>().baseDamage) = (7, 12);
        // Each name adds its own machine, and [^1] picks the one just added, so both Body and
        // Weapon fall back to Idle as their main state.
        foreach (string name in new[] { "Body", "Weapon" })
            (commando.AddComponent<EntityStateMachine>().customName, commando.GetComponents<EntityStateMachine>()[^1].mainStateType) = (name, new(typeof(Idle)));
        // This key is the exact path MyCharacter.Initialize loads and clones.
        Addressables.catalog["RoR2/Base/Commando/CommandoBody.prefab"] = commando;
        (EntityStates.Huntress.ArrowRain.areaIndicatorPrefab = new GameObject("ArrowRainIndicator")).AddComponent<AreaIndicator>();

        new GameObject("BepInEx").AddComponent<TytoMod.TytoPlugin>();
        // The delegate is invoked as a plain field, so the plug-in must have assigned it when it
        // was added above, or this call throws. The three phases run in order, and each enumerator
        // is drained at once so that loading is synchronous.
        ContentManager.collectContentPackProviders(p =>
        {
            foreach (IEnumerator step in new[] { p.LoadStaticContentAsync(new()), p.GenerateContentPackAsync(new() { output = pack }), p.FinalizeAsync(new()) })
                while (step.MoveNext()) { }
        });
        // Single throws unless exactly one body prefab was registered.
        tyto = pack.bodyPrefabs.Single(); // the prefab itself is the spawned body
        input.aimOrigin = Vector3.up;
        enemy.AddComponent<TeamComponent>().teamIndex = TeamIndex.Monster;
        enemy.transform.position = new Vector3(0, 0, 12);
        OverlapAttack.bodies.Add(enemy);
    }

    // Tyto idle at the origin, facing +z, aiming from 1 m above its feet, with an enemy 12 m ahead
    public static void Spawn(float attackSpeed = 1)
    {
        (body.baseAttackSpeed, tyto.transform.position, tyto.GetComponent<CharacterMotor>().velocity) = (attackSpeed, default, default);
        // Buffs are cleared before RecalculateStats so that the stats reflect only the given
        // attack speed.
        body.timedBuffs.Clear();
        body.RecalculateStats();
        (tyto.GetComponent<CharacterDirection>().forward, input.moveVector, skills.secondary.skillFamily.defaultVariantIndex) = (new(0, 0, 1), default, 0);
        // Returns every machine to Idle. The one-frame Step below applies the change, and the
        // fired lists are cleared after it, so each scene counts only its own attacks.
        foreach (var machine in tyto.GetComponents<EntityStateMachine>()) machine.SetNextStateToMain();
        Step(1 / 60f);
        BlastAttack.fired.Clear();
        OverlapAttack.fired.Clear();
    }

    public static void Step(float seconds)
    {
        // The frame count is seconds × 60, rounded: 0.25 s gives 15 frames, and 1/60 s gives 1.
        // FixedUpdate runs before Update in each frame.
        for (int i = 0; i < Math.Round(seconds * 60); i++) { tyto.SendMessage("FixedUpdate"); tyto.SendMessage("Update"); }
    }

    public static void Press(GenericSkill skill, Vector3 aim = default, bool held = false)
    {
        (input.aimDirection, input.skill2.down) = (aim, held);
        skill.ExecuteIfReady();
        Step(1 / 60f);
    }

    public static void Main()
    {
        Spawn();
        WriteLine($"{string.Join(" ", pack.entityStateTypes.Select(t => t.Name))}, {pack.buffDefs.Single().name}, {pack.effectDefs.Count} effects; {Language.GetString(pack.survivorDefs[0].displayNameToken)}:");
        // The primary slot is null, so it prints "-".
        foreach (var skill in new[] { skills.primary, skills.secondary, skills.utility, skills.special })
            WriteLine(skill ? string.Join(", ", skill.skillFamily.variants.Select(v => $"{v.skillDef.skillName} on {v.skillDef.activationStateMachineName}")) : "-");
        Press(skills.utility);
        Write($"Blur: speed {velocity.magnitude:0}, {body.timedBuffs.Single().Key.name}");
        Step(0.5f);
        var slash = OverlapAttack.fired.Single();
        WriteLine($"; {slash.damage} {slash.damageType}, hit {slash.hits.Count}; at {tyto.transform.position.z:0} m, {State()}");
        for (uint variant = 0; variant < 2; variant++)
        {
            Spawn();
            // This is set after Spawn, which resets it to 0. Variant 0 is SwoopComplete and
            // variant 1 is SwoopWindup.
            skills.secondary.skillFamily.defaultVariantIndex = variant;
            Press(skills.secondary, new Vector3(0, -1, 20), held: true);
            Step(0.25f);
            Write($"{State()}: marker at {AreaIndicator.last.transform.position.z} m");
            // Releasing the button lets a held swoop move on from its windup.
            input.skill2.down = false;
            Step(0.1f);
            Write($"; {State()}, {body.bodyFlags}");
            Step(0.35f);
            var blast = BlastAttack.fired.Single();
            Write($"; {State()} at {blast.position.z:0.#} m, blast there: {blast.position == tyto.transform.position}, {blast.baseDamage} {blast.damageType} r{blast.radius} {blast.attackerFiltering}");
            Step(0.25f);
            WriteLine($"; {State()}, {body.bodyFlags}");
        }
        Spawn();
        Press(skills.special);
        // The second ExecuteIfReady shows whether Whirlwind can be reused while it is still
        // running.
        Write($"Whirlwind: {body.timedBuffs.Single().Key.name} {body.timedBuffs.Single().Value} s, again: {skills.special.ExecuteIfReady()}");
        // 4.1 s outlasts the 4 s buff, so the Weapon machine should be back in Idle.
        Step(4.1f);
        WriteLine($"; {BlastAttack.fired.Count} blasts: {BlastAttack.fired[0].baseDamage} r{BlastAttack.fired[0].radius}; {State("Weapon")}");
        // The plug-in's only buff, which lasts 1 s. The 1.1 s Step afterwards lets it expire
        // before armor is read again.
        body.AddTimedBuff(pack.buffDefs[0], 1);
        Write($"Armor: {body.armor} with the buff");
        Step(1.1f);
        WriteLine($", {body.armor} after");
    }
}
