/*
 * Stores presentation data per quest, such as the synopsis, reward kinds and an optional node
 * order, and builds a QuestInfoModel from it for UI use. GetQuestInfoModel finds the entry by
 * quest id through QuestInfo.IsEqual. It then localizes the synopsis, maps each reward kind to a
 * sprite from the library and picks either a filtered, ordered node list or the quest's own nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.U2D.Animation;

namespace TalviNex
{
    public class QuestInfoTable : ContentTableBase
    {
        /// <summary>
        /// Built fresh on each GetQuestInfoModel call. QuestNodes may be the quest's own nodeList
        /// rather than a copy.
        /// </summary>
        public class QuestInfoModel
        {
            public string SynopsysText;

            public Sprite[] RewardIcons;

            public List<QuestNode> QuestNodes;
        }

        /// <summary>
        /// Member names double as sprite labels in the library's "Reward" category, so renaming a
        /// member changes which sprite is looked up.
        /// </summary>
        public enum RewardType
        {
            [InspectorName("금화")] Gold,
            [InspectorName("루나 코인")] LunarCoin,
            [InspectorName("꾸미기 가구")] BuildingProp,
            [InspectorName("음식")] Food,
        }

        [Serializable]
        public class QuestInfo
        {
            public LocalizedString SynopsysText => _synopsysText;

            public RewardType[] RewardTypes => _rewardTypes;

            public List<StringField> QuestNodeIDs => _questNodeIDs;

            public bool UseManualSorting => _useManualSorting;

            /// <summary>
            /// Returns false when either quest is unassigned under Unity's object check. Matching
            /// is by id value, so instance copies match their asset.
            /// </summary>
            public bool IsEqual(PixelCrushers.QuestMachine.Quest quest)
            {
                return _quest && quest && _quest.id.value == quest.id.value;
            }

            /// <summary>
            /// Sets non-null empty defaults so the accessors never hand back null before the
            /// inspector fills them. The private constructor does the same without a quest.
            /// </summary>
            public QuestInfo(PixelCrushers.QuestMachine.Quest quest)
            {
                _quest = quest;
                _synopsysText = new LocalizedString();
                _rewardTypes = Array.Empty<RewardType>();
                _questNodeIDs = new List<StringField>();
            }

            private QuestInfo()
            {
                _quest = null;
                _synopsysText = new LocalizedString();
                _rewardTypes = Array.Empty<RewardType>();
                _questNodeIDs = new List<StringField>();
            }

            [SerializeField]
            private PixelCrushers.QuestMachine.Quest _quest;

            [SerializeField]
            private bool _useManualSorting;

            [SerializeReference]
            private List<StringField> _questNodeIDs;

            [SerializeField]
            private LocalizedString _synopsysText;

            [SerializeField]
            private RewardType[] _rewardTypes;
        }

        /// <summary>
        /// A null or unlisted quest returns null before nodeList is touched. There is one icon per
        /// reward type in stored order, and repeats are kept. With manual sorting, only nodes whose
        /// id compares equal to a listed id are kept, ordered by list position: for ids [C, A] and
        /// nodes A, B, C the result is C, A, and B is dropped.
        /// </summary>
        public QuestInfoModel GetQuestInfoModel(PixelCrushers.QuestMachine.Quest quest)
        {
            QuestInfo info = Array.Find(_questInfos, x => x.IsEqual(quest));
            if (info == null)
            {
                return null;
            }

            // Gives an empty string when no synopsis entry is assigned.
            var synopsysText = info.SynopsysText.IsEmpty ? string.Empty : info.SynopsysText.GetLocalizedString();

            Sprite[] rewardIcons = info.RewardTypes
                                       .Select(rewardType => _spriteLibrary.GetSprite("Reward", rewardType.ToString()))
                                       .ToArray();

            List<QuestNode> questNodes = info.UseManualSorting
                                             ? quest.nodeList.Where(node => info.QuestNodeIDs.Contains(node.id))
                                                    .OrderBy(node => info.QuestNodeIDs.IndexOf(node.id))
                                                    .ToList()
                                             : quest.nodeList;

            return new QuestInfoModel
            {
                SynopsysText = synopsysText,
                RewardIcons = rewardIcons,
                QuestNodes = questNodes,
            };
        }

        /// <summary>
        /// Must contain a "Reward" category with labels named after the RewardType members.
        /// </summary>
        [SerializeField]
        private SpriteLibraryAsset _spriteLibrary;

        [SerializeField]
        private QuestInfo[] _questInfos;
    }
}
