/*
 * Checks the plug-in against the Host example: one group of tests matches the lines printed by a
 * single run of Main. The other tests drive the shared Tyto body directly through Spawn, Step and
 * Press. All of them mutate that one body and the static fired lists.
 */
using System;
using System.IO;
using System.Linq;
using RoR2;
using TytoMod.SkillStates;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static Host;

// one class: the tests share the one plug-in and body, so they run in turn
public class TytoTests
{
    /// <summary>
    /// Lazy runs Main only once. Console.SetOut redirects all later console output into this
    /// writer.
    /// </summary>
    static readonly Lazy<string> example = new(() => { var output = new StringWriter(); Console.SetOut(output); Main(); return output.ToString(); });

    class ProbeBlur : Blur
    {
        public (float hop, bool hitStop) onHit;
        /// <summary>
        /// Records the vertical velocity and the hit-pause flag at the moment Blur hits.
        /// </summary>
        protected override void OnHitEnemyAuthority() { base.OnHitEnemyAuthority(); onHit = (characterMotor.velocity.y, inHitPause); }
    }

    [Fact]
    public void PluginAddsTheTokensItNames() => Assert.Empty(pack.skillDefs.SelectMany(s => new[] { s.skillNameToken, s.skillDescriptionToken }).Append(pack.survivorDefs[0].descriptionToken).Except(Language.strings.Keys));

    [Theory]
    [InlineData("Blur SwoopComplete SwoopImpact SwoopLoop SwoopWindup Whirlwind, TytoArmorBuff, 6 effects; Tyto:\n-\nSwoopComplete on Body, SwoopWindup on Body\nBlur on Body\nWhirlwind on Weapon")]
    [InlineData("Blur: speed 203, HiddenInvincibility; 96 BleedOnHit, hit 1; at 53 m, Idle")]
    [InlineData("SwoopComplete: marker at 20 m; SwoopComplete, IgnoreFallDamage; SwoopImpact at 14 m, blast there: True, 69 Stun1s r10 NeverHitSelf; Idle, None")]
    [InlineData("SwoopWindup: marker at 20 m; SwoopLoop, IgnoreFallDamage; SwoopImpact at 14 m, blast there: True, 69 Stun1s r10 NeverHitSelf; Idle, None")]
    [InlineData("Whirlwind: CloakSpeed 4 s, again: False; 16 blasts: 33.6 r10; Idle")]
    [InlineData("Armor: 300 with the buff, 0 after")]
    public void JobDoesWhatItSays(string line) => Assert.Contains(line, example.Value);

    // at double attack speed Blur's attack lasts 0.5 s, interruptible from 0.3 s on
    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 0)] // sideways: the enemy ahead stays out of the hit box
    public void BlurHitsInsideItsHitBoxWithAHopAndAHitStopExitsEarlyAndSendsItsDirection(float x, float z)
    {
        Spawn(attackSpeed: 2);
        input.moveVector = new Vector3(x, 0, z);
        var blur = new ProbeBlur();
        EntityStateMachine.FindByCustomName(tyto, "Body").SetNextState(blur);
        Step(0.25f);
        // At 0.25 s, moving forward hits the enemy with a 4 m/s hop and a hit stop, while moving
        // sideways misses. In both cases Swoop cannot interrupt yet.
        Assert.Equal((z == 1, z == 1 ? (4f, true) : default, false), (OverlapAttack.fired.Single().hits.Contains(enemy), blur.onHit, skills.secondary.ExecuteIfReady()));
        Step(0.1f);
        // Serializes Blur into a fresh copy and back. The first Vector3 on the wire must be the
        // move vector.
        var (writer, received) = (new NetworkWriter(), new Blur());
        blur.OnSerialize(writer);
        received.OnDeserialize(new NetworkReader(writer));
        received.OnSerialize(writer);
        Assert.Equal(input.moveVector, new NetworkReader(writer).ReadVector3());
        // At 0.35 s, past the 0.3 s mark, Swoop can interrupt Blur.
        Assert.True(skills.secondary.ExecuteIfReady());
    }

    [Fact]
    public void SwoopAimedWhereNoGroundIsLeapsAlongTheAimAndBlastsOnlyOnTheServer()
    {
        Spawn();
        Press(skills.secondary, new Vector3(0, 3, 4));
        // The aim (0,3,4) has length 5, and the velocity is that aim scaled to 40: (0,24,32).
        Assert.Equal(new Vector3(0, 24, 32), velocity);
        // While the server is off, the landing must not blast. The flag is restored before the
        // assert so that the other tests still see a server.
        NetworkServer.active = false;
        Step(2);
        NetworkServer.active = true;
        Assert.Equal(("Idle", 0), (State(), BlastAttack.fired.Count));
    }
}
