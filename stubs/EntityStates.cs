// Stand-in for Risk of Rain 2's entity state base classes.
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace EntityStates;

public enum InterruptPriority { Any, Skill, PrioritySkill }

public record struct SerializableEntityStateType(System.Type stateType);

public class EntityState
{
    public EntityStateMachine outer;
    protected float fixedAge;
    protected GameObject gameObject => outer.gameObject;
    protected Transform transform => outer.transform;
    /// <summary>
    /// True for every state here, whereas the game's is true only where this object has network
    /// authority.
    /// </summary>
    protected bool isAuthority => true; // one local player
    protected CharacterBody characterBody => GetComponent<CharacterBody>();
    protected CharacterMotor characterMotor => GetComponent<CharacterMotor>();
    protected CharacterDirection characterDirection => GetComponent<CharacterDirection>();
    protected InputBankTest inputBank => GetComponent<InputBankTest>();
    protected CameraTargetParams cameraTargetParams => GetComponent<CameraTargetParams>();
    protected TeamComponent teamComponent => GetComponent<TeamComponent>();
    protected T GetComponent<T>() where T : Component => outer.GetComponent<T>();
    protected Transform GetModelTransform() => GetComponent<ModelLocator>().modelTransform;
    protected Animator GetModelAnimator() => GetModelTransform().GetComponent<Animator>();
    /// <summary>
    /// Plays nothing here, unlike the game, which plays the state on the model's Animator.
    /// </summary>
    protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration) { }
    protected static void Destroy(Object obj) => Object.Destroy(obj);
    public virtual void OnEnter() { }
    public virtual void OnExit() { }
    public virtual void FixedUpdate() => fixedAge += Time.fixedDeltaTime;
    public virtual void Update() { }
    public virtual void OnSerialize(NetworkWriter writer) { }
    public virtual void OnDeserialize(NetworkReader reader) { }
    public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;
}

public class BaseState : EntityState
{
    protected float attackSpeedStat, damageStat, critStat, moveSpeedStat;
    public override void OnEnter() => (attackSpeedStat, damageStat, critStat, moveSpeedStat) = (characterBody.attackSpeed, characterBody.damage, characterBody.crit, characterBody.moveSpeed);
    protected Ray GetAimRay() => inputBank.GetAimRay();
    protected bool RollCrit() => Random.value * 100 < critStat;
    /// <summary>
    /// Empty here, so there is no camera recoil, unlike the game.
    /// </summary>
    protected void AddRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax) { }
    protected void SmallHop(CharacterMotor characterMotor, float smallHopVelocity) => characterMotor.velocity.y = Mathf.Max(characterMotor.velocity.y, smallHopVelocity);
}

public class BaseSkillState : BaseState { }
