/*
 * Hands the game one static content pack that other modules fill with effects, buffs and state
 * types. Initialize subscribes this provider, and GenerateContentPackAsync copies the pack into
 * the output, so anything added after that copy is missed.
 */
using System.Collections;
using RoR2.ContentManagement;

namespace TytoMod.Modules
{
    internal class ContentPacks : IContentPackProvider
    {
        internal static ContentPack contentPack = new ContentPack();

        public string identifier => TytoPlugin.MODUID;

        public void Initialize() => ContentManager.collectContentPackProviders += addContentPackProvider => addContentPackProvider(this);

        public IEnumerator LoadStaticContentAsync(LoadStaticContentAsyncArgs args) { yield break; }

        public IEnumerator GenerateContentPackAsync(GetContentPackAsyncArgs args)
        {
            ContentPack.Copy(contentPack, args.output);
            yield break;
        }

        public IEnumerator FinalizeAsync(FinalizeAsyncArgs args) { yield break; }
    }
}
