using NaughtyAttributes;
using TalviNex.LevelTheme;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex
{
	public enum FishType
	{
		[InspectorName("물고기")]
		Fish,

		[InspectorName("아이템")]
		Item,
	}

	/// <summary>
	/// MaxValue is hidden in the inspector and marks the count of real sizes.
	/// </summary>
	public enum FishShadowSize
	{
		Small,
		Medium,
		Big,
		[InspectorName(null)]
		MaxValue,
	}

	/// <summary>
	/// None is the default and has no inspector star label.
	/// </summary>
	public enum FishGrade
	{
		None,
		[InspectorName("★")]
		One,
		[InspectorName("★★")]
		Two,
		[InspectorName("★★★")]
		Three,
	}

	public enum FishAppearanceTime
	{
		[InspectorName("모든 시간")]
		All,
		[InspectorName("낮")]
		Day,
		[InspectorName("밤")]
		Night,
	}

	public interface IFishData
	{
		public LevelThemeType ThemeType { get; }
		public FishType Type { get; }

		/// <summary>
		/// 물고기 등급 정보 (등급에 따라 낚시 확률 설정 가능)
		/// </summary>
		public FishGrade Grade { get; }

		/// <summary>
		/// [최소 사이즈, 최대 사이즈]
		/// 단위 : cm
		/// </summary>
		public Vector2 SizeRange { get; }

		/// <summary>
		/// 등장 시간 (등장 없음은 해당 직통 아이템에서 설정 가능)
		/// </summary>
		public FishAppearanceTime AppearanceTime { get; }

		/// <summary>
		/// 대상 아이템
		/// 평소에 잡히는 물고기/아이템, 레어하게 나오는 변이체 전부 등록할 것)
		/// </summary>
		public ItemDefinition Item { get; }

		/// <summary>
		/// 대형 개체 변이 물고기를 잡았을 때 얻는 대상 아이템
		/// </summary>
		public ItemDefinition VariantItem { get; }

		/// <summary>
		/// 대형개체 변이 물고기가 잡혔을 때 띄울 이미지
		/// </summary>
		public Sprite VariantItemImage { get; }

		// NOTE :	도감에 기재될 현지화된 문구
		//			(문구에 따라 name이 달라진다면 등록하지 못할 수 있음으로 아이템이 아닌 여기에서 명시적으로 받도록 했음)
		public string LocalizedName { get; }
		public string LocalizedDescription { get; }

		/// <summary>
		/// 그림자 크기
		/// </summary>
		public FishShadowSize ShadowSize { get; }

		/// <summary>
		/// 물고기가 떠오르고 낚시를 시도할 때까지 걸리는 시간
		/// (단위 : 초)
		/// </summary>
		public float BiteTime { get; }

		/// <summary>
		/// 미니게임 표시 시 이미지
		/// </summary>
		public Sprite FishImage { get; }

		/// <summary>
		/// 미니게임 중 버튼을 몇 번 눌러야 할 지
		/// </summary>
		public int MashingButtonTime { get; }

		/// <summary>
		/// 기본 개체를 잡아서 보상을 받을 때 카운팅을 몇 번 해야 하는지
		/// </summary>
		public int NormalGoalScore { get; }

		/// <summary>
		/// 변이체 개체를 잡아서 보상을 받을 때 카운팅을 몇 번 해야 하는지
		/// 변이체가 잡히지 않도록 설정하면 의미가 없음
		/// </summary>
		public int VariantGoalScore { get; }

		/// <summary>
		/// 기본 개체를 잡았을 때 보상으로 받는 아이템
		/// VariantGoalScore에 설정한 숫자만큼만 보상으로 받을 수 있음
		/// null일 경우 도감에 잡은 데이터를 표시할 수 없음
		/// </summary>
		public ItemDefinition NormalRewardItem { get; }

		/// <summary>
		/// 변이체 개체를 잡았을 때 보상으로 받는 아이템
		/// null일 경우 도감에 잡은 데이터를 표시할 수 없음
		/// </summary>
		public ItemDefinition VariantRewardItem { get; }
	}

	public interface IFishPoolElement
	{
		public IFishData FishData { get; }

		/// <summary>
		/// When true, FixedProbability takes priority over the probability table for this fish.
		/// </summary>
		public bool UseFixedProbability { get; }

		/// <summary>
		/// UseFixedProbability가 켜져있으면 FishProbabilityTable보다 높은 우선순위로 낚이는 확률을 강제함.
		/// </summary>
		public float FixedProbability { get; }

		/// <summary>
		/// DisallowVariant이 켜져있으면 이 IFIshData가 대상인 장소에서는
		/// 변이체에 대한 최고 확률값을 변이체 확률보다 높낮이와 무관하게 강제함
		/// </summary>
		public bool DisallowVariant { get; }
	}
}
