/*
 * Asset for one keyword, loaded from Resources/KeywordData by KeywordManager and keyed by Id, so
 * each Id must be unique. Category chooses which scroll list shows the keyword, and Name falls
 * back to the asset name when empty.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using PixelCrushers.DialogueSystem;
using Opsive.Shared.Events;
using FancyScrollView;
using UnityEngine.Localization;
using GameplayIngredients;
using PixelCrushers.QuestMachine.Wrappers;

namespace TalviNex {
    [CreateAssetMenu(order = -900, menuName = "TalviNex/Storyline/KeywordData")]
    public class KeywordData : ScriptableObject {
        public int Id;

        public KeywordCategory Category;
        public LocalizedString Name;
        public LocalizedString Description;
        public Sprite Icon;

        public PixelCrushers.QuestMachine.Quest RelatedQuest = null;
        /// <summary>
        /// Only actors listed here are recorded as contacts by
        /// KeywordManager.TryUpdateKeywordMetadata.
        /// </summary>
        public List<RelatedActor> RelatedActors;

        [System.Serializable]
        public struct RelatedActor {
            public int ActorId;
            public Sprite Icon;
            public bool Hidden;
        }
    }
}
