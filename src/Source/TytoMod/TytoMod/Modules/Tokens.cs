/*
 * Registers the survivor's name and description, plus the names and descriptions of four skills,
 * in the language table, adding one key for each token and text pair.
 */
using R2API;

namespace TytoMod.Modules
{
    internal static class Tokens
    {
        internal static void AddTokens()
        {
            foreach (var (token, text) in new[]
            {
                ("NAME", "Tyto"),
                ("DESCRIPTION", "A swift owl who strikes from above."),
                ("SECONDARY_SWOOP_NAME", "Swoop"),
                ("SECONDARY_SWOOP_DESCRIPTION", "Leap where you aim; landing deals 575% damage and stuns."),
                ("SECONDARY_SWOOPWINDUP_NAME", "Wound-up Swoop"),
                ("SECONDARY_SWOOPWINDUP_DESCRIPTION", "Wind up, then leap; landing deals 575% damage and stuns."),
                ("UTILITY_BLUR_NAME", "Blur"),
                ("UTILITY_BLUR_DESCRIPTION", "Dash, briefly invincible, slashing for 800% damage and bleed."),
                ("SPECIAL_WHIRLWIND_NAME", "Whirlwind"),
                ("SPECIAL_WHIRLWIND_DESCRIPTION", "Spin 4 s at cloaked speed, dealing 280% damage around you 4 times a second."),
            })
            {
                // Keys are the prefix, then "_TYTO_BODY_", then the token: with a prefix X,
                // ("NAME", "Tyto") becomes X_TYTO_BODY_NAME, and lookups must use the same prefix.
                LanguageAPI.Add(TytoPlugin.DEVELOPER_PREFIX + "_TYTO_BODY_" + token, text);
            }
        }
    }
}
