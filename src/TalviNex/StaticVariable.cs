/*
 * Exposes designer-set values as static properties by forwarding each read to the single
 * StaticVariableAsset instance, so callers never touch the asset directly. The localized
 * notification superscripts and coin sprites are read-only pass-throughs. The two S-rank
 * properties instead read and write GlobalVariable entries whose int IDs are stored on the asset.
 * Every access resolves Instance again, so each call depends on that asset having loaded.
 */
using UnityEngine;
using UnityEngine.Localization;
using GlobalVariableRuntime = TalviNex.GlobalVariable;

namespace TalviNex
{
    public static class StaticVariable
    {
        /// <summary>
        /// Each superscript property returns the asset's LocalizedString reference itself rather
        /// than a resolved text, so the caller does the localizing.
        /// </summary>
        public static LocalizedString UnlockNotificationSuperscript => StaticVariableAsset.Instance._unlockNotificationSuperscript;
        public static LocalizedString AdditionalUnlockNotificationSuperscript => StaticVariableAsset.Instance._additionalUnlockNotificationSuperscript;
        public static LocalizedString ThemeRewardNotificationSuperscript => StaticVariableAsset.Instance._themeRewardNotificationSuperscript;
        public static LocalizedString RankUpNotificationSuperscript => StaticVariableAsset.Instance._rankUpNotificationSuperscript;

        public static LocalizedString CatFriendshipStepNotificationSuperscript => StaticVariableAsset.Instance._catFriendshipStepNotificationSuperscript;

        public static LocalizedString ReformItemPicker_InvalidItemNotificationSuperScript => StaticVariableAsset.Instance._reformItemPicker_InvalidItemNotification;

        public static LocalizedString NoteUIUnlockNotificationSuperscript
            => StaticVariableAsset.Instance._noteUIUnlockNotificationSuperscript;
        public static LocalizedString RevealPeoplePresentNotificationSuperscript
            => StaticVariableAsset.Instance._revealPeoplePresentNotificationSuperscript;
        public static LocalizedString UnlockPeoplePresentNotificationSuperscript
            => StaticVariableAsset.Instance._unlockPeoplePresentNotificationSuperscript;
        public static LocalizedString UnlockPeopleMemoNotificationSuperscript
            => StaticVariableAsset.Instance._unlockPeopleMemoNotificationSuperscript;
        public static LocalizedString PeopleFriendshipStepNotificationSuperscript 
            => StaticVariableAsset.Instance._peopleFriendshipStepNotificationSuperscript;

        /// <summary>
        /// Get and Set pass the asset's configured int ID to GlobalVariable, so the value lives in
        /// that variable and not on the asset; the asset field only chooses which variable is used.
        /// </summary>
        public static string FirstSRankID
        {
            get => GlobalVariableRuntime.Get<string>(StaticVariableAsset.Instance._savedFirstSRankVariableID);
            set => GlobalVariableRuntime.Set(StaticVariableAsset.Instance._savedFirstSRankVariableID, value);
        }
        /// <summary>
        /// Follows the same pattern as FirstSRankID but with a bool; Get&lt;bool&gt; here matches
        /// the Boolean type given to the selector on the asset field.
        /// </summary>
        public static bool AlreadyPlaySRankTutorial
        {
            get => GlobalVariableRuntime.Get<bool>(StaticVariableAsset.Instance._alreadyPlaySRankTutorialVariableID);
            set => GlobalVariableRuntime.Set(StaticVariableAsset.Instance._alreadyPlaySRankTutorialVariableID,value);
        }

        /// <summary>
        /// Coin icons are sprite references assigned on the asset; an unassigned slot comes back as
        /// null.
        /// </summary>
        public static Sprite NormalCoinIcon => StaticVariableAsset.Instance._normalCoinIcon;
        public static Sprite WitchCoinIcon => StaticVariableAsset.Instance._witchCoinIcon;
        public static Sprite RitoringCoinIcon => StaticVariableAsset.Instance._ritoringCoinIcon;
    }
}
