using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex
{
    public enum CreatureType
    {
        Animal, Plant
    }

    /// <summary>
    /// Creature, Recipe
    /// </summary>
    public enum EncyclopediaPageType
    {
        /// <summary>
        /// Values are explicit: Empty is 3 and ConsumableRecipe is 4, leaving 2 unassigned, so
        /// existing numeric values must not shift.
        /// </summary>
        Creature, Recipe, Empty = 3, ConsumableRecipe = 4,
    }

    /// <summary>
    /// 개별 백과사전 콘텐츠 데이터를 모아놓은 스키마
    /// - 콘텐츠의 이름, 아이콘, 그리고 해금 조건과 타입
    /// </summary>
    public interface IEncyclopediaContentModelSchema
    {
        public string ID { get; }
        public int LocalPageIndex { get; }
        public string Name { get; }
        public Sprite Icon { get; }

        /// <summary>
        /// IsUnlockedNow is kept separate from IsUnlocked, so the two can differ for the same
        /// entry.
        /// </summary>
        public bool IsUnlockedNow { get; }
        public bool IsUnlocked { get; }
        public bool IsUpdated { get; }

        /// <summary>
        /// 도감에 정보(과제는 별도) 하나가 추가되었을 경우
        /// </summary>
        public bool HasTask { get; }
        public int TaskCount { get; }

        /// <summary>
        /// CurrentRank is read against TotalRank as the entry's maximum.
        /// </summary>
        public int CurrentRank { get; }
        public int TotalRank { get; }
        public Encyclopedia.DataType CategoryType { get; }
        public LevelThemeType ThemeType { get; }

    }

    public interface IEncyclopediaPage
    { 
        public EncyclopediaPageType PageType { get; }
    }
}
