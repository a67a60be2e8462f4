/*
 * Shared enumerations for content data, mostly with InspectorName labels that change how members
 * appear in Unity's inspector.
 */
using System;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
	public enum ColorVariationType : int
	{
		GridBuildingProp,
		Broomstick,
	}

	public enum GridBuildingPropSize : int
	{
		[InspectorName("소형")]
		Small,

		[InspectorName("중형")]
		Medium,

		[InspectorName("대형")]
		Large,
	}

	public enum FunctionalPropType
	{
		[InspectorName("기능 없음")]
		None,

		[InspectorName("단순 기능")]
		Normal,

		[InspectorName("특수 기능")]
		Special,
	}

    /// <summary>
    /// Members are declared out of numeric order, and 0 is not a named value, so
    /// default(GridBuildingThemeRarity) matches no member.
    /// </summary>
    public enum GridBuildingThemeRarity
    {
        [InspectorName("* 없음 *")]
		NotAvailable = 4,

        [InspectorName("일반")]
        Common = 1,

        [InspectorName("희귀")]
        Uncommon = 2,
    }

    /// <summary>
    /// Backed by UInt32 with explicit values, so reordering the members does not change their
    /// stored numbers.
    /// </summary>
    public enum CurrencyAlias : UInt32
    {
        Money = 4123376112,
        WitchMoney = 1764469277,
		Ritoring = 1288359423,
    }

	/// <summary>
	/// Values are single bits (Unique is 1 &lt;&lt; 10, or 1024), but the enum has no Flags
	/// attribute, unlike PropProvideFormat.
	/// </summary>
	public enum BroomstickType
	{
		[InspectorName("None")]
		None 		= 0,

		[InspectorName("밸런스")]
		Balanced 	= 1 << 0,
		
		[InspectorName("스피드")]
		Speedy		= 1 << 1,

		[InspectorName("내구도")]
		Durable		= 1 << 2,
		
		[InspectorName("고유스탯")]
		Unique 		= 1 << 10
	}

	/// <summary>
	/// Rare and Special follow Normal implicitly as 1 and 2.
	/// </summary>
	public enum BroomstickGrade
	{
		[InspectorName("일반")]
		Normal = 0,
		
		[InspectorName("희귀")]
		Rare,
		
		[InspectorName("특수")]
		Special,
	}

	public enum CollectiblesCraftingRecipeType
	{
		[InspectorName("None")]
		None,

		[InspectorName("꾸미기 프랍")]
		GridBuildingProp,

		[InspectorName("빗자루")]
		Broomstick,

		[InspectorName("엘리 스킨")]
		EllieSkin,
	}

	/// <summary>
	/// Flags allows combined formats; for example, General | RecipeOnly is 1 + 4 = 5.
	/// </summary>
	[Flags]
	public enum PropProvideFormat : int
	{
		[InspectorName(null)]
		None		= 0,
		
		[InspectorName("범용")]
		General		= 1 << 0,

		[InspectorName("완제품")]
		OutputOnly	= 1 << 1,

		[InspectorName("레시피")]
		RecipeOnly	= 1 << 2,
	}

	public enum ReformType
	{ 
		Color,
		BroomstickType,
	}
}
