using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.LevelTheme
{
    /// <summary>
    /// 게임 레벨 테마 데이터 모델 읽기 전용 데이터 규약 인터페이스
    /// </summary>
    public interface ILevelThemeModelSchema
    {
        /// <summary>
        /// LevelThemeAsset exposes this as a public property, not an explicit implementation.
        /// </summary>
        LevelThemeType ThemeType { get; }

        /// <returns>테마 리스트 이미지</returns>
        Sprite IconSprite { get; }

        /// <returns>테마의 이름</returns>
        string Name { get; }

        /// <returns>도감 패널의 이름 배경 이미지</returns>
        Sprite ContentPage_NamePanelSprite { get; }

        /// <returns>테마 패널의 이름 배경 이미지</returns>
        Sprite ThemePage_NamePanelSprite { get; }

        /// <returns>테마 패널의 배경 이미지</returns>
        Sprite ThemePage_BackgroundSprite { get; }

        /// <returns>테마에 등록되어 있는 레벨 보상들</returns>
        IReadOnlyList<ILevelThemeRewardModelSchema> Rewards { get; }

        /// <returns>테마의 특정 분류 보상들</returns>
        IReadOnlyList<ILevelThemeRewardModelSchema> GetRewardsByCategory(int categoryType);
    }

    /// <summary>
    /// Read-only view of one reward; LevelThemeReward implements it with private setters.
    /// </summary>
    public interface ILevelThemeRewardModelSchema
    {
        /// <returns>보상 고유 식별자</returns>
        string ID { get; }

        /// <returns>보상 분류 값</returns>
        int CategoryType { get; }

        /// <returns>보상 수령 상태 변수</returns>
        int ReceivedStateVariable { get; }

        /// <returns>보상 달성율!</returns>
        float Percentage { get; }

        /// <returns>보상의 이름</returns>
        string Name { get; }
        
        /// <returns>보상 알림에 표시되는 아이콘 이미지</returns>
        Sprite IconSprite { get; }
    }
}
