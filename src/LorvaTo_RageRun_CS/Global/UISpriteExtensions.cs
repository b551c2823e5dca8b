/*
 * Extension methods that let a UISprite load its own icon: each one passes the sprite and its
 * arguments unchanged to the matching UIUtilities loader, so the loading rules are kept in
 * UIUtilities.
 */
using UnityEngine;

namespace LorvaTo.Ragerun
{
    /// <summary>
    /// The icon loaders of UIUtilities called on the sprite that shows the icon.
    /// </summary>
    public static class UISpriteExtensions
    {
        public static void LoadIcon(this UISprite _show, string _iconId)
        {
            UIUtilities.LoadIcon(_show, _iconId);
        }

        /// <summary>
        /// The _makePerfect flag goes through as given; UIUtilities decides what it does.
        /// </summary>
        public static void LoadIcon(this UISprite _show, string _iconId, bool _makePerfect)
        {
            UIUtilities.LoadIcon(_show, _iconId, _makePerfect);
        }

        public static void LoadMedalIcon(this UISprite _show, int _level)
        {
            UIUtilities.LoadMedalIcon(_show, _level);
        }

        public static void LoadVIPIcon(this UISprite _show, int _level)
        {
            UIUtilities.LoadVIPIcon(_show, _level);
        }
    }
}
