/*
 * Small registries that startup code calls. Log keeps the logger handed to Init, and States and
 * Buffs add the mod's six entity state types and one armor buff to the shared content pack.
 */
using System;
using BepInEx.Logging;
using RoR2;
using TytoMod.SkillStates;
using UnityEngine;

namespace TytoMod.Modules
{
    internal static class Log
    {
        /// <summary>
        /// Stays null until Init is called.
        /// </summary>
        internal static ManualLogSource _logSource;

        internal static void Init(ManualLogSource logSource) => _logSource = logSource;
    }

    // no line of the mod reads a setting, fires a projectile or places a display yet
    internal static class Config { internal static void ReadConfig() { } }

    internal static class Projectiles { internal static void RegisterProjectiles() { } }

    internal static class ItemDisplays { internal static void PopulateDisplays() { } }

    internal static class States
    {
        internal static void RegisterStates() => ContentPacks.contentPack.entityStateTypes.Add(new Type[] { typeof(Blur), typeof(SwoopComplete), typeof(SwoopImpact), typeof(SwoopLoop), typeof(SwoopWindup), typeof(Whirlwind) });
    }

    internal static class Buffs
    {
        internal static BuffDef armorBuff;

        internal static void RegisterBuffs()
        {
            // Created in code rather than loaded from the bundle, so the registered BuffDef
            // carries only its name; this must run before the content pack is copied to the game.
            armorBuff = ScriptableObject.CreateInstance<BuffDef>();
            armorBuff.name = "TytoArmorBuff";
            ContentPacks.contentPack.buffDefs.Add(new BuffDef[] { armorBuff });
        }
    }
}
