/*
 * Base state for a melee swing whose subclasses set the protected fields before base.OnEnter runs.
 * OnEnter scales the duration by attack speed and builds one OverlapAttack on the model's hitbox
 * group named hitboxName. FixedUpdate fires that attack on every tick of the active window, stops
 * the stopwatch during hit pauses and returns to the main state when time runs out.
 */
using EntityStates;
using RoR2;
using UnityEngine;

namespace TytoMod.SkillStates.BaseStates
{
    public class BaseMeleeAttack : BaseSkillState
    {
        protected string hitboxName;
        protected DamageType damageType;
        protected float damageCoefficient, procCoefficient, pushForce;
        protected Vector3 bonusForce;
        /// <summary>
        /// Start and end times are fractions of duration; baseEarlyExitTime is in seconds and is
        /// divided by attack speed.
        /// </summary>
        protected float baseDuration, attackStartTime, attackEndTime, baseEarlyExitTime;
        protected float hitStopDuration, attackRecoil, hitHopVelocity;
        protected GameObject swingEffectPrefab;

        protected float duration, stopwatch, hitPauseTimer;
        protected bool inHitPause => hitPauseTimer > 0f;
        private bool hasFired, hasHopped;
        private OverlapAttack attack;

        public override void OnEnter()
        {
            base.OnEnter();
            duration = baseDuration / attackSpeedStat;
            PlayAttackAnimation();

            attack = new OverlapAttack
            {
                attacker = gameObject,
                teamIndex = teamComponent.teamIndex,
                damage = damageCoefficient * damageStat,
                damageType = damageType,
                procCoefficient = procCoefficient,
                pushAwayForce = pushForce,
                forceVector = bonusForce,
                hitBoxGroup = System.Array.Find(GetModelTransform().GetComponents<HitBoxGroup>(), group => group.groupName == hitboxName)
            };
        }

        protected virtual void PlayAttackAnimation() { }

        protected virtual void PlaySwingEffect() => EffectManager.SimpleMuzzleFlash(swingEffectPrefab, gameObject, "SwingCenter", true);

        protected virtual void OnHitEnemyAuthority()
        {
            // Hops on the first hit only; every hit restarts the pause.
            if (!hasHopped) SmallHop(characterMotor, hitHopVelocity);
            hasHopped = true;
            hitPauseTimer = hitStopDuration;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // While the pause timer is positive, the stopwatch stops and the body is held still,
            // so hits stretch the swing in real time.
            hitPauseTimer -= Time.fixedDeltaTime;
            if (inHitPause) characterMotor.velocity = Vector3.zero;
            else stopwatch += Time.fixedDeltaTime;

            // Example: duration 0.5, start 0.2 and end 0.4 fire the attack on each tick from 0.1 s
            // to 0.2 s.
            if (isAuthority && stopwatch >= duration * attackStartTime && stopwatch <= duration * attackEndTime)
            {
                if (!hasFired)
                {
                    hasFired = true;
                    PlaySwingEffect();
                    AddRecoil(-1f * attackRecoil, -2f * attackRecoil, -0.5f * attackRecoil, 0.5f * attackRecoil);
                }
                if (attack.Fire()) OnHitEnemyAuthority();
            }
            if (isAuthority && stopwatch >= duration) outer.SetNextStateToMain();
        }

        /// <summary>
        /// Example: duration 0.5, baseEarlyExitTime 0.2 and attack speed 2 allow any interrupt from
        /// 0.4 s on.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority() => stopwatch >= duration - baseEarlyExitTime / attackSpeedStat ? InterruptPriority.Any : InterruptPriority.Skill;
    }
}
