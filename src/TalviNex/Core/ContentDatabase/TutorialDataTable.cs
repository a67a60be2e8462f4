/*
 * Defines tutorial records keyed by string ID and the table that serves them through
 * ContentDatabaseHandler. Each record carries a priority, a localized name, an integer global
 * variable picked in the inspector, conversation unlock settings and an array of pages. Each page
 * holds a localized text together with a static sprite, an animation name or sprites for each
 * input device.
 */
using System;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Localization;
using static TalviNex.GlobalVariable;
using TalviNex.Core.ContentDatabase.Localization;
using static TalviNex.GlobalVariable;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class TutorialDataRecord : ContentTableRecord<string>
    {
        [field: SerializeField]
        public override string ID { get; internal set; }

        [field: SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int)]
        public int UnlockTutorialGlobalVariable { get; internal set; }

        [field: SerializeField]
        public int Priority { get; internal set; }

        [field: SerializeField]
        public LocalizedString Name { get; internal set; }

        [field: SerializeField]
        public TutorialPageData[] TutorialPageDatas { get; set; }



        [field: SerializeField]
        public bool UnlockedByConversation { get; set; }
        [field: SerializeField]
        public int ConversationID { get; set; } = default;
        [field: SerializeField]
        public int ConversationEntry { get; set; } = default;

        [Serializable]
        public class TutorialPageData
        {
            public bool UseInputDeviceChangedEvent = false;
            
            /// <summary>
            /// Also loads data serialized under the field name EachInputDevicesSprite; removing the
            /// attribute stops assets that still use that name from filling this field.
            /// </summary>
            [FormerlySerializedAs("EachInputDevicesSprite")] 
            public SpriteBundleForEachInputDevices SpriteBundleForInputDevices;
            
            public bool UseImageAnimation;
            public string AnimationName;
            public Sprite TutorialSprite;
            public Vector3 ImageScaleValue = Vector3.one;

            [Space(20)]
            public LocalizedString TutorialText;


            [Serializable]
            public class SpriteBundleForEachInputDevices
            {
                public Sprite KeyboardSprite;
                public Sprite GamepadSprite;
				public Sprite DualShock4Sprite;
			}
        }
    }

    [ContentTableAsset("")]
    public class TutorialDataTable : UniqueKeyContentTableBase<string, TutorialDataRecord>
    {
        /// <summary>
        /// Null and empty IDs count as unset, and a null key hashes to 0 instead of throwing.
        /// </summary>
        public override bool IsDefaultKey(string key) => string.IsNullOrEmpty(key);
        public override int GetHashCodeFromKey(string key) => key?.GetHashCode() ?? 0;


        /// <summary>
        /// Resolved by type name through ContentDatabaseHandler on each access.
        /// </summary>
        public static TutorialDataTable Table => ContentDatabaseHandler.GetTable<TutorialDataTable>(nameof(TutorialDataTable));
    }
}
