using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase.Localization;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Quest
{
    /// <summary>
    /// Maps quest groups to the categories the quest UI shows them under: a category (by field name, e.g.
    /// "Main", "People") has its label, its image and its place in the category order. A group no category
    /// claims is its own field name.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Quest/Quest Group Converter")]
    public class QuestGroupConverter : ScriptableObject
    {
        [Serializable]
        private class Category
        {
            public string FieldName;
            [Tooltip("이 분류로 표시되는 퀘스트 그룹들")]
            public string[] Groups = new string[0];
            public LocalizedString Text;
            public Sprite Image;
            [Tooltip("작을수록 앞에 정렬됩니다.")]
            public int Priority;
        }

        [SerializeField] private List<Category> _categories = new List<Category>();

        private Category Find(string fieldName) => _categories.FirstOrDefault(x => x.FieldName == fieldName);

        public string GetFieldName(PixelCrushers.QuestMachine.Quest quest) => GetFieldName(quest ? quest.group.value : null);

        public string GetFieldName(string questGroup)
        {
            if (string.IsNullOrEmpty(questGroup))
                return string.Empty;

            var category = _categories.FirstOrDefault(x => x.FieldName == questGroup || x.Groups.Contains(questGroup));
            return category != null ? category.FieldName : questGroup;
        }

        public string GetCategoryText(string fieldName)
        {
            var text = Find(fieldName)?.Text;
            return text == null || text.IsEmpty ? fieldName : text.GetLocalizedStringSafe();
        }

        public Sprite GetCategoryImage(string fieldName) => Find(fieldName)?.Image;

        /// <summary>
        /// Unknown categories sort last.
        /// </summary>
        public int GetCategoryPriority(string fieldName) => Find(fieldName)?.Priority ?? int.MaxValue;
    }
}
