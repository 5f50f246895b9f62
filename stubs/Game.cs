// Stand-in for the rest of Risk of Rain 2 that TytoMod names.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2.Skills
{
    /// <summary>
    /// The game's SkillDef also carries cooldown and stock settings, such as baseRechargeInterval
    /// and baseMaxStock. This stub keeps only names, the state to enter and its priority.
    /// </summary>
    public class SkillDef : ScriptableObject
    {
        public string skillName, skillNameToken, skillDescriptionToken, activationStateMachineName;
        public EntityStates.SerializableEntityStateType activationState;
        public EntityStates.InterruptPriority interruptPriority;
    }
    public class SkillFamily : ScriptableObject
    {
        public struct Variant { public SkillDef skillDef; }
        public Variant[] variants;
        public uint defaultVariantIndex;
    }
}

namespace RoR2.ContentManagement
{
    public class NamedAssetCollection<TAsset> : List<TAsset> { public void Add(TAsset[] newAssets) => AddRange(newAssets); }
    public class ContentPack
    {
        public NamedAssetCollection<GameObject> bodyPrefabs = new();
        public NamedAssetCollection<SurvivorDef> survivorDefs = new();
        public NamedAssetCollection<Skills.SkillDef> skillDefs = new();
        public NamedAssetCollection<Skills.SkillFamily> skillFamilies = new();
        public NamedAssetCollection<BuffDef> buffDefs = new();
        public NamedAssetCollection<EffectDef> effectDefs = new();
        public NamedAssetCollection<Type> entityStateTypes = new();
        public static void Copy(ContentPack src, ContentPack dest) { foreach (var field in typeof(ContentPack).GetFields()) foreach (var asset in (IList)field.GetValue(src)) ((IList)field.GetValue(dest)).Add(asset); }
    }
    public class LoadStaticContentAsyncArgs { }
    public class GetContentPackAsyncArgs { public ContentPack output; }
    public class FinalizeAsyncArgs { }
    public interface IContentPackProvider
    {
        string identifier { get; }
        IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args);
        IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args);
        IEnumerator FinalizeAsync(FinalizeAsyncArgs args);
    }
    public static class ContentManager
    {
        public delegate void AddContentPackProviderDelegate(IContentPackProvider contentPackProvider);
        public delegate void CollectContentPackProvidersDelegate(AddContentPackProviderDelegate addContentPackProvider);
        public static CollectContentPackProvidersDelegate collectContentPackProviders; // an event in the game: a field here, for the host
    }
}

namespace RoR2.Orbs { public class Orb { } }
namespace EntityStates.Commando { public class DodgeState : BaseState { public static float dodgeFOV; } }
namespace EntityStates.Huntress { public class ArrowRain : BaseState { public static GameObject areaIndicatorPrefab; public static float arrowRainRadius; } }
