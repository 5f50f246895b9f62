/*
 * Loads the mod's embedded asset bundle and sound bank, then takes six effect prefabs from the
 * bundle and adds each one to the shared content pack as an EffectDef. Initialize must run before
 * anything reads the effect fields. It must also run before the content pack is copied out to the
 * game, because LoadEffect appends to that pack.
 */
using System.IO;
using System.Reflection;
using R2API;
using RoR2;
using UnityEngine;

namespace TytoMod.Modules
{
    internal static class Assets
    {
        internal static AssetBundle mainAssetBundle;

        internal static GameObject swordSwingEffect, blurTunnelEffect, blurSlashEffect, featherTrailEffect, sjumpWoosh, spinEffect;

        internal static void Initialize()
        {
            mainAssetBundle = AssetBundle.LoadFromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TytoMod.tytobundle"));

            // The bank is copied whole into memory because SoundAPI's Add takes a byte array, not
            // a stream.
            using (MemoryStream bank = new MemoryStream())
            {
                Assembly.GetExecutingAssembly().GetManifestResourceStream("TytoMod.TytoBank.bnk").CopyTo(bank);
                SoundAPI.SoundBanks.Add(bank.ToArray());
            }

            swordSwingEffect = LoadEffect("TytoSwingEffect");
            blurTunnelEffect = LoadEffect("BlurTunnelEffect");
            blurSlashEffect = LoadEffect("BlurSlashEffect");
            featherTrailEffect = LoadEffect("FeatherTrailEffect");
            sjumpWoosh = LoadEffect("SJumpWoosh");
            spinEffect = LoadEffect("SpinEffect");
        }

        private static GameObject LoadEffect(string resourceName)
        {
            GameObject effect = mainAssetBundle.LoadAsset<GameObject>(resourceName);
            ContentPacks.contentPack.effectDefs.Add(new EffectDef[] { new EffectDef { prefab = effect } });
            return effect;
        }
    }
}
