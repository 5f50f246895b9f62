/*
 * Skill states for a character: Blur is a fast forward dash that also runs a melee strike, the
 * Swoop states aim a landing marker and then throw the body on an arc toward the aimed point, and
 * Whirlwind repeats an area blast around the body for a fixed time. SwoopWindup hands off to
 * SwoopLoop when the skill key is released, and SwoopComplete does the same aiming and leap within
 * one state. Both of these move to SwoopImpact once the motor's disableAirControlUntilCollision
 * flag goes false again, and SwoopImpact fires a stunning blast and returns to the main state.
 * Only the server fires blasts and adds buffs, and only the authority ends the timed states.
 */
using BepInEx;
using TytoMod.Modules;
using R2API.Utils;
using RoR2;
using UnityEngine;
using Random = UnityEngine.Random;
using R2API;
using EntityStates;
using RoR2.Orbs;
using TytoMod.SkillStates.BaseStates;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.AddressableAssets;

namespace TytoMod.SkillStates

{
    /// <summary>
    /// Dash-and-strike state that reuses the melee base class for the hitbox and drives the body's
    /// velocity itself for the dash.
    /// </summary>
    public class Blur : BaseMeleeAttack
    {
        /// <summary>
        /// Length of the dash in seconds, used for the speed falloff, the FOV blend, the
        /// invincibility time and the exit.
        /// </summary>
        public static float duration = 0.5f;
        /// <summary>
        /// Multiples of moveSpeedStat at the start and end of the dash; RecalculateRollSpeed blends
        /// between them.
        /// </summary>
        public static float initialSpeedCoefficient = 30.0f;
        public static float finalSpeedCoefficient = 1.0f;

        public static string dodgeSoundString = "HenryRoll";
        public static float dodgeFOV = global::EntityStates.Commando.DodgeState.dodgeFOV;
        private float rollSpeed;
        private Vector3 forwardDirection;
        private Animator animator;
        /// <summary>
        /// Position at the last fixed step, used to work out which way the body actually moved.
        /// </summary>
        private Vector3 previousPosition;
        private GameObject bTunnelPref;
        private GameObject bSlashPref;
        private GameObject featherPref;

        public override void OnEnter()
        {
            // All attack settings must be set before base.OnEnter, which reads them.
            hitboxName = "BlurStrike";

            damageType = DamageType.Generic;
            damageCoefficient = 8f;
            procCoefficient = 1f;
            pushForce = 300f;
            bonusForce = Vector3.zero;
            // Timing fractions below scale this value, not the dash duration; the state leaves
            // after duration no matter where the strike window is.
            baseDuration = 1f;

            //0-1 multipliers of baseduration, used to time when the hitbox is out (usually based on the run time of the animation)
            //for example, if attackStartTime is 0.3, the attack will start 30% of the way through the attack animation
            attackStartTime = 0.01f;
            attackEndTime = 0.49f;

            //this is the point at which the attack can be interrupted by itself, continuing a combo
            baseEarlyExitTime = 0.4f;
            hitStopDuration = 0.012f;
            attackRecoil = 0.5f;
            hitHopVelocity = 4f;

            

            // Overwrites the Generic type set above, so hits apply bleed.
            damageType = DamageType.BleedOnHit;

            //effects
            swingEffectPrefab = Modules.Assets.swordSwingEffect;
            bTunnelPref = Modules.Assets.blurTunnelEffect;
            bSlashPref = Modules.Assets.blurSlashEffect;
            featherPref = Modules.Assets.featherTrailEffect;
            base.OnEnter();

            EffectManager.SimpleMuzzleFlash(featherPref, gameObject, "FeatherTrail", true);

            AkSoundEngine.PostEvent("BlurAttack", gameObject);

            animator = GetModelAnimator();

            if (isAuthority && inputBank && characterDirection)
            {
                // Only the authority picks the direction: the move input if any, otherwise the
                // facing. Other copies get it from OnDeserialize.
                forwardDirection = ((inputBank.moveVector == Vector3.zero) ? characterDirection.forward : inputBank.moveVector).normalized;
            }

            Vector3 forward = characterDirection ? characterDirection.forward : forwardDirection;
            Vector3 right = Vector3.Cross(Vector3.up, forward);
            float forwardDot = Vector3.Dot(forwardDirection, forward);
            float rightDot = Vector3.Dot(forwardDirection, right);
            RecalculateRollSpeed();

            if (characterMotor && characterDirection)
            {
                characterMotor.velocity.y = 0f;
                // Replaces the whole velocity, so any vertical speed from before the dash is
                // dropped.
                characterMotor.velocity = forwardDirection * rollSpeed;
            }
            Vector3 velocity = characterMotor ? characterMotor.velocity : Vector3.zero;
            // Placed one velocity step behind, so the first FixedUpdate sees movement along the
            // dash direction instead of a zero vector.
            previousPosition = base.transform.position - velocity;
            Util.PlaySound(dodgeSoundString, gameObject);

            if (NetworkServer.active)
            {
                // Half the dash, 0.25 s with the default duration, and only the server adds buffs.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, 0.5f * duration);
            }
        }

        protected override void PlayAttackAnimation()
        {
            base.PlayAttackAnimation();
            PlayAnimation("FullBody, Override", "BlurAnim", "BlurAnim.playbackRate", 1f);
        }

        protected override void PlaySwingEffect()
        {
            //If you want to add particle effects (such as muzzles)
            base.PlaySwingEffect();
        }

        protected override void OnHitEnemyAuthority()
        {
            base.OnHitEnemyAuthority();
        }

        /// <summary>
        /// Mathf.Lerp clamps its factor to 0..1, so after duration the speed stays at the final
        /// multiple. With moveSpeedStat 7: 210 at the start, 108.5 at 0.25 s, 7 from 0.5 s on.
        /// </summary>
        private void RecalculateRollSpeed()
        {
            rollSpeed = moveSpeedStat * Mathf.Lerp(initialSpeedCoefficient, finalSpeedCoefficient, base.fixedAge / duration);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            RecalculateRollSpeed();
            // Keeps the body facing the dash direction whatever the input does.
            if (characterDirection) characterDirection.forward = forwardDirection;
            if (cameraTargetParams) cameraTargetParams.fovOverride = Mathf.Lerp(dodgeFOV, 60f, base.fixedAge / duration);

            // Actual movement since the last step; stays zero when blocked, and then the velocity
            // is left as it was.
            Vector3 moveDirection = (transform.position - previousPosition).normalized;
            if (characterMotor && characterDirection && moveDirection != Vector3.zero)
            {
                Vector3 rollVelocity = moveDirection * rollSpeed;
                // Speed along the dash direction only, floored at 0, so hitting a wall or being
                // pushed back cannot send the body backwards, and y is zeroed so the dash stays
                // flat.
                float forwardSpeed = Mathf.Max(Vector3.Dot(rollVelocity, forwardDirection), 0f);
                rollVelocity = forwardDirection * forwardSpeed;
                rollVelocity.y = 0f;
                characterMotor.velocity = rollVelocity;
            }
            previousPosition = transform.position;
            if (isAuthority && fixedAge >= duration)
            {
                outer.SetNextStateToMain();
                return;
            }
        }

        public override void OnExit()
        {
            // -1 hands the FOV back to normal camera control.
            if (cameraTargetParams) cameraTargetParams.fovOverride = -1f;
            base.OnExit();
            base.characterMotor.disableAirControlUntilCollision = false;
        }

        public override void OnSerialize(NetworkWriter writer)
        {
            base.OnSerialize(writer);
            // Sends the authority's chosen direction so other copies dash the same way.
            writer.Write(forwardDirection);
        }

        public override void OnDeserialize(NetworkReader reader)
        {
            base.OnDeserialize(reader);
            forwardDirection = reader.ReadVector3();
        }
    }

    /// <summary>
    /// Aim-and-leap in one state: while the skill key is held, a marker follows the aim point; on
    /// release the body is launched, and landing moves on to SwoopImpact.
    /// </summary>
    public class SwoopComplete : BaseSkillState
    {
        private bool keyDown = true;
        private float magnitude = 40f;

        public static float jumpRange = 100f;
        //duration

        public static float duration;
        public bool isSwooping = false;
        public bool isAiming = true;
        //prefabs

        public static GameObject areaIndicatorPrefab;
        private GameObject jumpEffectPrefab;
        //vars

        private string muzzleString;
        private RaycastHit raycastHit;
        private GameObject areaIndicatorInstance;

        public override void OnEnter()
        {
            base.OnEnter();
            muzzleString = "SpinAttack";
            jumpEffectPrefab = Assets.sjumpWoosh;
             
            // The marker below is made from the Huntress ArrowRain prefab and scaled to its rain
            // radius.
            areaIndicatorPrefab = Addressables
            .LoadAssetAsync<GameObject>("RoR2/Base/Treebot/TreebotMortarAreaIndicator.prefab").WaitForCompletion();

            if (EntityStates.Huntress.ArrowRain.areaIndicatorPrefab)
                {
                    areaIndicatorInstance = Object.Instantiate(EntityStates.Huntress.ArrowRain.areaIndicatorPrefab);
                    areaIndicatorInstance.transform.localScale =
                        new Vector3(EntityStates.Huntress.ArrowRain.arrowRainRadius, EntityStates.Huntress.ArrowRain.arrowRainRadius, EntityStates.Huntress.ArrowRain.arrowRainRadius);
                }
        
        }

        /// <summary>
        /// Puts the marker on the world surface hit by the aim ray within jumpRange; if nothing is
        /// hit, it stays where it last was.
        /// </summary>
        private void UpdateAreaIndicator()
        {
            if (areaIndicatorInstance)
            {
                RaycastHit hitInfo;
                if (Physics.Raycast(GetAimRay(), out hitInfo, jumpRange, LayerIndex.world.mask))
                {
                    areaIndicatorInstance.transform.position = hitInfo.point;
                    areaIndicatorInstance.transform.up = hitInfo.normal;
                }
            }
        }

        /// <summary>
        /// Runs every rendered frame so the marker follows the aim smoothly.
        /// </summary>
        public override void Update()
        {
            base.Update();
            UpdateAreaIndicator();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // isAiming turns false right after the leap, so release launches only once.
            if (!inputBank.skill2.down && isAiming)
            {

                    SwoopLeap();
                    isAiming = false;

                    PlayAnimation("FullBody, Override", "SurgeStartAnim", "SurgeStartAnim.playbackRate", 1f);
                    EffectManager.SimpleMuzzleFlash(jumpEffectPrefab,
                        gameObject, muzzleString, false);

                if (areaIndicatorInstance) EntityStates.EntityState.Destroy(areaIndicatorInstance);
            }

            // The leap sets disableAirControlUntilCollision, so the flag going false again is the
            // sign the flight has ended.
            if (isSwooping)
            {
                if (!base.characterMotor.disableAirControlUntilCollision)
                {
                    isSwooping = false;
                    outer.SetNextState(new SwoopImpact());
                }
            }

            keyDown &= !inputBank.skill2.down;
            base.characterBody.SetAimTimer(1f);
        }

        /// <summary>
        /// If the aim ray hits world or a precise entity hitbox within jumpRange, horizontal speed
        /// is held at magnitude (40) and flight time is horizontal distance / 40;
        /// CalculateInitialYSpeed gives the vertical speed that reaches the hit height in that
        /// time. Example: a point 80 units away takes 2 s. Without a hit the body goes straight
        /// along the aim at speed 40.
        /// </summary>
        public void SwoopLeap()
        {
            isSwooping = true;
            AkSoundEngine.PostEvent("SwoopL", gameObject);
            base.characterBody.bodyFlags |= CharacterBody.BodyFlags.IgnoreFallDamage;
            Ray aimRay = GetAimRay();
            if (Util.CharacterRaycast(gameObject, aimRay, out raycastHit, jumpRange, LayerIndex.world.mask | LayerIndex.entityPrecise.mask, QueryTriggerInteraction.Ignore))
            {
                Vector3 offset = raycastHit.point - aimRay.origin;
                Vector2 horizontal = new Vector2(offset.x, offset.z);
                float horizontalDistance = horizontal.magnitude;
                float y = Trajectory.CalculateInitialYSpeed(horizontalDistance / magnitude, offset.y);
                Vector3 launchVelocity = new Vector3(horizontal.x / horizontalDistance * magnitude, y, horizontal.y / horizontalDistance * magnitude);
                // The field now holds the full launch speed, so the velocity below keeps both
                // parts of the arc.
                this.magnitude = launchVelocity.magnitude;
                aimRay.direction = launchVelocity / this.magnitude;
            }

            // Lifts the body off the ground so the grounded motor does not cancel the upward
            // speed.
            base.characterMotor.Motor.ForceUnground();
            base.characterMotor.velocity = aimRay.direction * this.magnitude;
            base.characterMotor.disableAirControlUntilCollision = true;
        }

        public override void OnExit()
        {
            base.OnExit();
            // Fall damage is ignored only from the leap until the state ends.
            base.characterBody.bodyFlags &= ~CharacterBody.BodyFlags.IgnoreFallDamage;

            AkSoundEngine.StopAll(gameObject);
            if (areaIndicatorInstance) EntityStates.EntityState.Destroy(areaIndicatorInstance);
        }
    }

    /// <summary>
    /// Landing state: blasts around the body once on entry, then returns to the main state after
    /// 0.2 s.
    /// </summary>
    public class SwoopImpact : BaseSkillState
    {
        /// <summary>
        /// Loaded synchronously each time this state is created.
        /// </summary>
        public GameObject impactPrefab = Addressables
            .LoadAssetAsync<GameObject>("RoR2/Base/MiniMushroom/MiniMushroomLandingImpact.prefab").WaitForCompletion();

        private float duration = 0.2f;

        private string muzzleString;

        public override void OnEnter()
        {
            base.OnEnter();
            LandingImpact();
            muzzleString = "SpinAttack";
            AkSoundEngine.PostEvent("SwoopImpact", gameObject);
            PlayAnimation("FullBody, Override", "SurgeLandAnim", "SurgeLandAnim.playbackRate", 1f);
            EffectManager.SimpleMuzzleFlash(impactPrefab, gameObject, muzzleString, true);
        }

        public void LandingImpact()
        {
            BlastAttack blastAttack = new BlastAttack();
            blastAttack.damageType = DamageType.Generic;
            blastAttack.radius = 10f;
            blastAttack.procCoefficient = 1f;
            // 5.75 times damageStat in a 10-unit radius, never a crit, with a 1 s stun added
            // below.
            blastAttack.baseDamage = damageStat * 5.75f;
            blastAttack.baseForce = 80f;
            blastAttack.attacker = base.gameObject;
            blastAttack.crit = false;
            blastAttack.position = this.transform.position;
            blastAttack.attackerFiltering = AttackerFiltering.NeverHitSelf;
            blastAttack.teamIndex = base.teamComponent.teamIndex;
            blastAttack.damageType |= DamageType.Stun1s;
            // Built on every copy but fired only on the server.
            if (NetworkServer.active) blastAttack.Fire();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (fixedAge >= duration && isAuthority)
            {
                outer.SetNextStateToMain();
                return;
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }
    }

    /// <summary>
    /// Leap state entered from SwoopWindup; it aims and launches once on entry in the same way as
    /// SwoopLeap, with a fixed range of 100, and waits for landing.
    /// </summary>
    public class SwoopLoop : BaseState
    {
        private float magnitude = 40f;

        private RaycastHit raycastHit;

        public override void OnEnter()
        {
            base.OnEnter();
            AkSoundEngine.PostEvent("SwoopL", gameObject);
            base.characterBody.bodyFlags |= CharacterBody.BodyFlags.IgnoreFallDamage;
            Ray aimRay = GetAimRay();
            if (Util.CharacterRaycast(gameObject, aimRay, out raycastHit, 100f, LayerIndex.world.mask | LayerIndex.entityPrecise.mask, QueryTriggerInteraction.Ignore))
            {
                Vector3 offset = raycastHit.point - aimRay.origin;
                Vector2 horizontal = new Vector2(offset.x, offset.z);
                float horizontalDistance = horizontal.magnitude;
                float y = Trajectory.CalculateInitialYSpeed(horizontalDistance / magnitude, offset.y);
                Vector3 launchVelocity = new Vector3(horizontal.x / horizontalDistance * magnitude, y, horizontal.y / horizontalDistance * magnitude);
                this.magnitude = launchVelocity.magnitude;
                aimRay.direction = launchVelocity / this.magnitude;
            }

            base.characterMotor.Motor.ForceUnground();
            base.characterMotor.velocity = aimRay.direction * this.magnitude;
            base.characterMotor.disableAirControlUntilCollision = true;
        }

        public override void OnExit()
        {
            base.OnExit();

            base.characterBody.bodyFlags &= ~CharacterBody.BodyFlags.IgnoreFallDamage;
            AkSoundEngine.StopAll(gameObject);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // disableAirControlUntilCollision was set on entry, so this fires once it has been
            // cleared again, that is when the flight has ended.
            if (!base.characterMotor.disableAirControlUntilCollision)
            {
                outer.SetNextState(new SwoopImpact());
            }
        }
    }

    /// <summary>
    /// Aiming phase: a marker follows the aim point while the skill key is held, and release moves
    /// to SwoopLoop.
    /// </summary>
    public class SwoopWindup : BaseSkillState
    {
        private bool keyDown = true;

        public static float jumpRange = 100f;

        //duration
        public static float duration;

        //prefabs
        public static GameObject areaIndicatorPrefab;
        private GameObject jumpEffectPrefab;
        //vars
        private string muzzleString;

        private GameObject areaIndicatorInstance;

        public override void OnEnter()
        {
            base.OnEnter();
            muzzleString = "SpinAttack";
            jumpEffectPrefab = Assets.sjumpWoosh;
             
            areaIndicatorPrefab = Addressables
            .LoadAssetAsync<GameObject>("RoR2/Base/Treebot/TreebotMortarAreaIndicator.prefab").WaitForCompletion();


            if (EntityStates.Huntress.ArrowRain.areaIndicatorPrefab)
                {
                    areaIndicatorInstance = Object.Instantiate(EntityStates.Huntress.ArrowRain.areaIndicatorPrefab);
                    areaIndicatorInstance.transform.localScale =
                        new Vector3(EntityStates.Huntress.ArrowRain.arrowRainRadius, EntityStates.Huntress.ArrowRain.arrowRainRadius, EntityStates.Huntress.ArrowRain.arrowRainRadius);
                }

        }

        private void UpdateAreaIndicator()
        {
            if (areaIndicatorInstance)
            {
                RaycastHit hitInfo;
                if (Physics.Raycast(GetAimRay(), out hitInfo, jumpRange, LayerIndex.world.mask))
                {
                    areaIndicatorInstance.transform.position = hitInfo.point;
                    areaIndicatorInstance.transform.up = hitInfo.normal;
                }
            }
        }

        public override void Update()
        {
            base.Update();
            UpdateAreaIndicator();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // SetNextState only queues the change, so the jump effect below still plays from this
            // state.
            if (!inputBank.skill2.down)
            {
                    outer.SetNextState(new SwoopLoop());
                    EffectManager.SimpleMuzzleFlash(jumpEffectPrefab,
                        gameObject, muzzleString, false);
            }

            keyDown &= !inputBank.skill2.down;
            
            base.characterBody.SetAimTimer(1f);
        }

        public override void OnExit()
        {
            base.OnExit();
            // The start animation plays on leaving, so it plays whenever this state exits.
            PlayAnimation("FullBody, Override", "SurgeStartAnim", "SurgeStartAnim.playbackRate", 1f);
            if (areaIndicatorInstance) EntityStates.EntityState.Destroy(areaIndicatorInstance);
        }
    }

    /// <summary>
    /// Spinning attack that lasts duration (4 s), grants CloakSpeed for that time, and repeats a
    /// blast around the body at an interval set by attack speed.
    /// </summary>
    public class Whirlwind : BaseSkillState
    {
        public static float damageCoefficient = 16f;
        public static float procCoefficient = 1f;
        public static float baseDuration = 0f;
        /// <summary>
        /// Countdown to the next blast; each blast resets it.
        /// </summary>
        public float damageInterval = 0f;
        private float duration = 4f;
        public static float throwForce = 40f;
        public static float healOrbTravelDuration;
        public static float healCoefficient = 0.5f;
        private string muzzleString;
        private Component destroyControl;
        private Animator animator;
        private GameObject spinEffectPrefab;
        public override void OnEnter()
        {
            base.OnEnter();
            AkSoundEngine.PostEvent("BladeAttack", gameObject);
            animator = GetModelAnimator();
            muzzleString = "SpinAttack";
            PlayAnimation("FullBody, Override", "WhirlwindAnim", "WhirlwindAnim.playbackRate", duration);
            spinEffectPrefab = Modules.Assets.spinEffect;

            if (NetworkServer.active)
            {
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.CloakSpeed, duration);
            }

            PlaySpinEffect();
            // First blast on entry, which also sets the first interval.
            WhirlwindBap();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public void PlaySpinEffect()
        {
            EffectManager.SimpleMuzzleFlash(spinEffectPrefab,
                        gameObject, muzzleString, true);

        }

        public void WhirlwindBap()
        {
            // Interval 0.25 s divided by attack speed: at attack speed 1 a blast every 0.25 s, 16
            // over the 4 s; at 1.25 every 0.2 s.
            damageInterval = 0.25f/attackSpeedStat;
            float damage = this.damageStat*2.8f;
            // Only the server hits; other copies just reset the interval.
            if (NetworkServer.active)
            {
                // One blast per call: 2.8 times damageStat, 10-unit radius, 0.25 proc, crit rolled
                // each time.
                for (int i = 0; i < 1; i++)
                {
                    BlastAttack blastAttack = new BlastAttack();
                    blastAttack.radius = 10f;
                    blastAttack.procCoefficient = 0.25f;
                    blastAttack.baseDamage = damage;
                    blastAttack.baseForce = 80f;
                    blastAttack.attacker = base.gameObject;
                    blastAttack.crit = this.RollCrit();
                    blastAttack.position = this.transform.position;
                    blastAttack.attackerFiltering = AttackerFiltering.NeverHitSelf;
                    blastAttack.teamIndex = base.teamComponent.teamIndex;
                    blastAttack.Fire();
                    


                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (base.fixedAge >= duration && base.isAuthority)
            {
                outer.SetNextStateToMain();
                return;
            }
            else
            {
                if (damageInterval > 0)
                {
                    // Counted down by Time.deltaTime within FixedUpdate; once it reaches 0 or
                    // below, the next line blasts and sets a new interval.
                    damageInterval -= Time.deltaTime;
                }
                if (damageInterval <= 0)
                {
                    WhirlwindBap();
                }
            }
        }

        /// <summary>
        /// Stops lower-priority states, such as ordinary skill use, from interrupting the spin.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
