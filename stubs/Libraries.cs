// Stand-ins for BepInEx, R2API, MMHOOK, Wwise, KinematicCharacterController, Unity's networking and Addressables.
using System;
using System.Collections.Generic;
using RoR2;
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour { protected Logging.ManualLogSource Logger { get; } = new(nameof(BaseUnityPlugin)); }
    public class BepInPlugin(string GUID, string Name, string Version) : Attribute { }
    public class BepInDependency(string DependencyGUID, BepInDependency.DependencyFlags Flags) : Attribute { public enum DependencyFlags { HardDependency = 1 } }
}

namespace BepInEx.Logging { public class ManualLogSource(string sourceName) { } }

namespace R2API
{
    public class R2API { public const string PluginGUID = "com.bepis.r2api"; }
    /// <summary>
    /// Ignores registerNetwork; R2API would also register the clone as a network prefab.
    /// </summary>
    public static class PrefabAPI { public static GameObject InstantiateClone(this GameObject g, string nameToSet, bool registerNetwork = true) { var clone = UnityEngine.Object.Instantiate(g); clone.name = nameToSet; return clone; } }
    public static class LanguageAPI { public static void Add(string key, string value) => Language.strings[key] = value; }
    /// <summary>
    /// Discards the bank and returns a counter, whereas R2API loads the bank into Wwise.
    /// </summary>
    public static class SoundAPI { public static class SoundBanks { static uint count; public static uint Add(byte[] bank) => ++count; } }
    public static class UnlockableAPI { }
}

namespace R2API.Utils
{
    public enum CompatibilityLevel { EveryoneMustHaveMod }
    public enum VersionStrictness { EveryoneNeedSameModVersion }
    public class NetworkCompatibility(CompatibilityLevel compatibility, VersionStrictness versionStrictness) : Attribute { }
    public class R2APISubmoduleDependency(params string[] submoduleName) : Attribute { }
}

namespace On.RoR2
{
    public static class CharacterBody
    {
        public delegate void orig_RecalculateStats(global::RoR2.CharacterBody self);
        public delegate void hook_RecalculateStats(orig_RecalculateStats orig, global::RoR2.CharacterBody self);
        internal static orig_RecalculateStats recalculateStats = self => self.SetBaseStats();
        /// <summary>
        /// Removing a hook does nothing here, unlike MMHOOK, where remove detaches the hook.
        /// </summary>
        public static event hook_RecalculateStats RecalculateStats { add { var orig = recalculateStats; recalculateStats = self => value(orig, self); } remove { } }
    }
}

namespace KinematicCharacterController { public class KinematicCharacterMotor : MonoBehaviour { public void ForceUnground(float time = 0.1f) { } } }

/// <summary>
/// Plays nothing and returns 0, the value Wwise gives for a failed post.
/// </summary>
public static class AkSoundEngine { public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) => 0; public static void StopAll(GameObject in_gameObjectID) { } }

namespace UnityEngine.Networking
{
    public static class NetworkServer { public static bool active = true; }
    public class NetworkWriter { internal readonly Queue<float> values = new(); public void Write(Vector3 value) { values.Enqueue(value.x); values.Enqueue(value.y); values.Enqueue(value.z); } }
    public class NetworkReader(NetworkWriter writer) { public Vector3 ReadVector3() => new(writer.values.Dequeue(), writer.values.Dequeue(), writer.values.Dequeue()); }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static readonly Dictionary<object, Object> catalog = new(); // filled by the host
        public static ResourceManagement.AsyncOperations.AsyncOperationHandle<T> LoadAssetAsync<T>(object key) => new(catalog.TryGetValue(key, out var asset) ? (T)(object)asset : default);
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations { public struct AsyncOperationHandle<T>(T result) { public T WaitForCompletion() => result; } }
namespace UnityEngine.Events { public class UnityEvent { } }
