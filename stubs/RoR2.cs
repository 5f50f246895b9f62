// Stand-in for Risk of Rain 2 (RoR2): what TytoMod calls. "host reads": only the host reads it.
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using KinematicCharacterController;
using RoR2.Skills;
using UnityEngine;

namespace RoR2;

public class CharacterBody : MonoBehaviour
{
    [Flags] public enum BodyFlags { None, IgnoreFallDamage }
    public BodyFlags bodyFlags;
    public string baseNameToken;
    public float baseMoveSpeed, baseDamage, baseAttackSpeed, baseCrit, baseArmor, moveSpeed, damage, attackSpeed, crit, armor;
    public readonly Dictionary<BuffDef, float> timedBuffs = new(); // host reads
    public bool HasBuff(BuffDef buffDef) => timedBuffs.ContainsKey(buffDef);
    /// <summary>
    /// One entry per buff, so a repeat call resets its time instead of adding a stack as the game
    /// does for stackable buffs.
    /// </summary>
    public void AddTimedBuff(BuffDef buffDef, float duration) { timedBuffs[buffDef] = duration; RecalculateStats(); }
    public void SetAimTimer(float duration) { }
    public void RecalculateStats() => On.RoR2.CharacterBody.recalculateStats(this);
    internal void SetBaseStats() => (moveSpeed, damage, attackSpeed, crit, armor) = (baseMoveSpeed, baseDamage, baseAttackSpeed, baseCrit, baseArmor);
    void FixedUpdate() { foreach (var buff in timedBuffs.Keys.ToList()) if ((timedBuffs[buff] -= Time.fixedDeltaTime) <= 0) { timedBuffs.Remove(buff); RecalculateStats(); } }
}

public class CharacterMotor : MonoBehaviour
{
    public Vector3 velocity;
    public bool disableAirControlUntilCollision;
    public KinematicCharacterMotor Motor => GetComponent<KinematicCharacterMotor>();
    /// <summary>
    /// Only gravity and a flat floor at y = 0 move the body here, with no other colliders, unlike
    /// the game's kinematic motor.
    /// </summary>
    void FixedUpdate()
    {
        var position = transform.position + (velocity += Physics.gravity * Time.fixedDeltaTime) * Time.fixedDeltaTime;
        if (position.y <= 0) (position.y, velocity, disableAirControlUntilCollision) = (0, Vector3.zero, false);
        transform.position = position;
    }
}

public class InputBankTest : MonoBehaviour
{
    public struct ButtonState { public bool down; }
    public Vector3 moveVector, aimOrigin, aimDirection;
    public ButtonState skill2;
    public Ray GetAimRay() => new(aimOrigin, aimDirection);
}

public class CharacterDirection : MonoBehaviour { public Vector3 forward; }
public class CameraTargetParams : MonoBehaviour { public float fovOverride; }
public enum TeamIndex { Player, Monster }
public class TeamComponent : MonoBehaviour { public TeamIndex teamIndex; }
public class ModelLocator : MonoBehaviour { public Transform modelTransform; }
public class HitBox : MonoBehaviour { }
public class HitBoxGroup : MonoBehaviour { public string groupName; public HitBox[] hitBoxes; }
public class SkillLocator : MonoBehaviour { public GenericSkill primary, secondary, utility, special; }

public class GenericSkill : MonoBehaviour
{
    public SkillFamily _skillFamily; // private in the game: public, as in the publicized assembly mods build against
    public SkillFamily skillFamily => _skillFamily;
    public SkillDef skillDef => skillFamily.variants[skillFamily.defaultVariantIndex].skillDef;
    public bool ExecuteIfReady()
    {
        var machine = EntityStateMachine.FindByCustomName(gameObject, skillDef.activationStateMachineName);
        // Checks only the interrupt priority, not stock or cooldown as the game does.
        if (!machine.CanInterruptState(skillDef.interruptPriority)) return false;
        machine.SetNextState((EntityState)Activator.CreateInstance(skillDef.activationState.stateType));
        return true;
    }
}

public class EntityStateMachine : MonoBehaviour
{
    public string customName;
    public SerializableEntityStateType mainStateType;
    public EntityState state;
    EntityState nextState;
    public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName) => Array.Find(gameObject.GetComponents<EntityStateMachine>(), m => m.customName == customName);
    public void SetNextState(EntityState newNextState) => nextState = newNextState;
    public void SetNextStateToMain() => SetNextState((EntityState)Activator.CreateInstance(mainStateType.stateType));
    public bool CanInterruptState(InterruptPriority interruptPriority) => (nextState ?? state).GetMinimumInterruptPriority() <= interruptPriority;
    void FixedUpdate() { if (nextState != null) { state?.OnExit(); (state, nextState) = (nextState, null); state.outer = this; state.OnEnter(); } state?.FixedUpdate(); }
    void Update() => state?.Update();
}

public class BuffDef : ScriptableObject { }
public static class RoR2Content { public static class Buffs { public static BuffDef HiddenInvincibility = new() { name = "HiddenInvincibility" }, CloakSpeed = new() { name = "CloakSpeed" }; } }
public class SurvivorDef : ScriptableObject { public GameObject bodyPrefab, displayPrefab; public string displayNameToken, descriptionToken; }
public class EffectDef { public GameObject prefab; }
/// <summary>
/// Spawns nothing here; the game places the effect at the named muzzle.
/// </summary>
public static class EffectManager { public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit) { } }
/// <summary>
/// A missing token throws here, while the game returns the token itself.
/// </summary>
public static class Language { public static readonly Dictionary<string, string> strings = new(); /* host reads */ public static string GetString(string token) => strings[token]; }

public static class Util
{
    public static uint PlaySound(string soundString, GameObject gameObject) => AkSoundEngine.PostEvent(soundString, gameObject);
    public static bool CharacterRaycast(GameObject bodyObject, Ray ray, out RaycastHit hitInfo, float maxDistance, LayerMask layerMask, QueryTriggerInteraction queryTriggerInteraction) => Physics.Raycast(ray, out hitInfo, maxDistance, layerMask);
}
public static class Trajectory { public static float CalculateInitialYSpeed(float timeToTarget, float destinationYOffset) => (destinationYOffset - 0.5f * Physics.gravity.y * timeToTarget * timeToTarget) / timeToTarget; }
public struct LayerIndex { public static LayerIndex world, entityPrecise; public LayerMask mask; }
[Flags] public enum DamageType { Generic, Stun1s, BleedOnHit }
public enum AttackerFiltering { NeverHitSelf }

public class BlastAttack
{
    public static readonly List<BlastAttack> fired = new(); // host reads
    public GameObject attacker; public TeamIndex teamIndex; public Vector3 position; public bool crit;
    public float radius, baseDamage, baseForce, procCoefficient;
    public DamageType damageType; public AttackerFiltering attackerFiltering;
    /// <summary>
    /// Only records the blast; unlike the game, nothing is damaged.
    /// </summary>
    public void Fire() => fired.Add(this);
}

public class OverlapAttack
{
    public static readonly List<OverlapAttack> fired = new(); // host reads
    public static readonly List<GameObject> bodies = new(); // who can be hit: placed by the host
    public readonly List<GameObject> hits = new(); // host reads
    public GameObject attacker; public TeamIndex teamIndex; public DamageType damageType; public HitBoxGroup hitBoxGroup;
    public float damage, procCoefficient, pushAwayForce;
    public Vector3 forceVector;
    /// <summary>
    /// Records the attack and tests body centres against each box, dealing no damage; the game
    /// tests hurtbox colliders and applies damage.
    /// </summary>
    public bool Fire()
    {
        if (!fired.Contains(this)) fired.Add(this);
        var newHits = bodies.FindAll(b => !hits.Contains(b) && b.GetComponent<TeamComponent>().teamIndex != teamIndex && hitBoxGroup.hitBoxes.Any(h => Inside(h.transform, b.transform.position - h.transform.position)));
        hits.AddRange(newHits);
        return newHits.Count > 0;
    }
    static bool Inside(Transform box, Vector3 d) => Math.Abs(d.x) * 2 <= box.localScale.x && Math.Abs(d.y) * 2 <= box.localScale.y && Math.Abs(d.z) * 2 <= box.localScale.z;
}
