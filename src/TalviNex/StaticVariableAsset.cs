/*
 * Holds designer-assigned localized strings, sprites and global-variable IDs in one
 * ScriptableObject loaded from Resources, with a static singleton accessor. The fields are
 * internal so StaticVariable in the same assembly can forward them, and serialized so they are
 * edited on the asset in the Inspector. The instance is loaded when the runtime registers
 * subsystems, and again lazily whenever Instance finds it null.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    internal class StaticVariableAsset : ScriptableObject
    {
        #region Serialized Fields

        // encyclopedia
        [SerializeField, Header("Encyclopedia")] internal LocalizedString _unlockNotificationSuperscript;
        [SerializeField] internal LocalizedString _additionalUnlockNotificationSuperscript;
        [SerializeField] internal LocalizedString _rankUpNotificationSuperscript;
        [SerializeField] internal LocalizedString _themeRewardNotificationSuperscript;
        /// <summary>
        /// Stores only the ID of a GlobalVariable entry; its String type matches the
        /// Get&lt;string&gt; call in StaticVariable.FirstSRankID.
        /// </summary>
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.String)] 
        internal int _savedFirstSRankVariableID;
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Boolean)]
        internal int _alreadyPlaySRankTutorialVariableID;

        // inventory
        [SerializeField, Header("Inventory Data")] internal Sprite _normalCoinIcon;
        [SerializeField] internal Sprite _witchCoinIcon;
        [SerializeField] internal Sprite _ritoringCoinIcon;

        // cat encyclopedia
        [SerializeField, Header("고양이")] internal LocalizedString _friendshipMaxNotificationSuperscript;
        [SerializeField] internal LocalizedString _catFriendshipStepNotificationSuperscript;

        // reform
        [SerializeField, Header("리폼")] internal LocalizedString _reformItemPicker_InvalidItemNotification;

        // people encyclopedia
        [SerializeField, Header("주민")] internal LocalizedString _noteUIUnlockNotificationSuperscript;
        [SerializeField] internal LocalizedString _revealPeoplePresentNotificationSuperscript;
        [SerializeField] internal LocalizedString _unlockPeoplePresentNotificationSuperscript;
        [SerializeField] internal LocalizedString _unlockPeopleMemoNotificationSuperscript;
        [SerializeField] internal LocalizedString _peopleFriendshipStepNotificationSuperscript;
        
        #endregion

        #region Singletone

        /// <summary>
        /// This is a Resources-relative path without an extension, so the asset must be named
        /// StaticVariables and sit at the root of a Resources folder.
        /// </summary>
        private const string Path = "StaticVariables";
        private static StaticVariableAsset _instance;

        public static StaticVariableAsset Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed asset as null and triggers
                // a reload. If Resources.Load finds nothing, _instance stays null and Instance
                // returns null, so the StaticVariable accessors would throw.
                if (_instance == null)
                {
                    Initialize();
                }

                return _instance;
            }
        }

        /// <summary>
        /// SubsystemRegistration runs before the first scene loads on each play start. That
        /// reassigns _instance even when domain reload is disabled and the static field would
        /// otherwise keep an old reference.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _instance = Resources.Load<StaticVariableAsset>(Path);
        }

        #endregion
    }
}
