/*
 * Plugin entry point that sets up the mod when it loads and adds a stat hook. Awake runs its setup
 * steps in a fixed order, with the survivor and content pack built after assets, config, states,
 * buffs and projectiles are set up.
 */
using BepInEx;
using TytoMod.Modules;
using R2API;
using R2API.Utils;
using RoR2;
using UnityEngine;

namespace TytoMod
{
    [BepInDependency(R2API.R2API.PluginGUID, BepInDependency.DependencyFlags.HardDependency)]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    [BepInPlugin(MODUID, MODNAME, MODVERSION)]
    [R2APISubmoduleDependency(nameof(PrefabAPI), nameof(LanguageAPI), nameof(SoundAPI), nameof(UnlockableAPI))]

    public class TytoPlugin : BaseUnityPlugin
    {
        public const string MODUID = "com.ElreLor.TytoMod";
        public const string MODNAME = "TytoMod";
        public const string MODVERSION = "1.1.5";

        public const string DEVELOPER_PREFIX = "ELRELOR";

        public static TytoPlugin instance;

        void Awake()
        {
            // Static handle to the loaded plugin.
            instance = this;

            Log.Init(Logger);
            Assets.Initialize();
            Modules.Config.ReadConfig();
            States.RegisterStates();
            Buffs.RegisterBuffs();
            Projectiles.RegisterProjectiles();
            Tokens.AddTokens();

            ItemDisplays.PopulateDisplays();

            //survivor initialization
            new Modules.Survivors.MyCharacter().Initialize();

            //now make a content pack and add it
            new Modules.ContentPacks().Initialize();

            // Hooks are attached last, after all setup.
            Hook();
        }

        private void Hook()
        {
            // run hooks here, disabling one is as simple as commenting out the line
            On.RoR2.CharacterBody.RecalculateStats += CharacterBody_RecalculateStats;
        }

        /// <summary>
        /// Calls the original calculation first, then adds 300 armor on top of the computed armor
        /// when the body has Buffs.armorBuff.
        /// </summary>
        private void CharacterBody_RecalculateStats(On.RoR2.CharacterBody.orig_RecalculateStats orig, CharacterBody self)
        {
            orig(self);
            
            if (self)
            {
                if (self.HasBuff(Modules.Buffs.armorBuff))
                {
                    self.armor += 300f; // adds armor if the player has the armor buff
                }
            }
        }

        

    }
}
