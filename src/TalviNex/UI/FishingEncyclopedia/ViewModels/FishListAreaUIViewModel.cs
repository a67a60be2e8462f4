using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	/// <summary>
	/// Coordinates the theme category, the fish list and the detail panels, and remembers the
	/// selected row per theme across category changes.
	/// </summary>
	public class FishListAreaUIViewModel : UIViewModel
	{
		/// <summary>
		/// 물고기 도감 카테고리로 쓰이는 테마 타입 리스트
		/// </summary>
		[SerializeField]
		private List<FishCategoryUIViewModel.CategoryItemModel> _categoryItemModels;
		
		/// <summary>
		/// 한 번만 캐싱해두기 위한 List
		/// </summary>
		private IEnumerable<(IFishData, FishRecordData)> _cachedFishList;
		
		/// <summary>
		/// 숲정령이 해금되었음을 알려주는 GlobalVariable ID
		/// </summary>
		[SerializeField, GlobalVariableSelector]
		private int _greenForestThemeUnlocked;

		/// <summary>
		/// 무지개 숲이 해금되었음을 알려주는 GlobalVariable ID
		/// </summary>
		[SerializeField, GlobalVariableSelector]
		private int _rainbowForestThemeUnlocked;

		
		/// <summary>
		/// 별 바다 동굴이 해금되었음을 알려주는 GlobalVariable ID
		/// </summary>
		[SerializeField, GlobalVariableSelector]
		private int _starSeaCaveThemeUnlocked;
		
		/// <summary>
		/// 이전에 보고 있던 리스트 인덱스를 저장해두기 위한 Dictionary
		/// </summary>
		private readonly Dictionary<LevelThemeType, int> _cachedListIndexDictionary = new Dictionary<LevelThemeType, int>();
		
		/// <summary>
		/// 한 프레임 뒤 카테고리 인덱스를 선택하기 위한 Coroutine
		/// </summary>
		private Coroutine _waitForSelectCategoryIndexCoroutine;

		
		/// <summary>
		/// 테마 카테고리 변경 버튼 누를 시 나타나는 팝업 뷰
		/// </summary>
		[SerializeField]
		private CategoryUIView _categoryView;
		
		/// <summary>
		/// 카테고리 인덱스 갱신을 이벤트로 받아오는 뷰모델
		/// </summary>
		[SerializeField]
		private FishCategoryUIViewModel _fishCategoryViewModel;

		/// <summary>
		/// 렌더링 시 표시할 물고기 리스트 뷰
		/// </summary>
		[SerializeField]
		private FancyScrollUIView _fishListView;
		
		/// <summary>
		/// 물고기 Cell의 데이터를 가진 뷰모델
		/// </summary>
		[SerializeField]
		private FishListUIViewModel _fishListViewModel;
		
		/// <summary>
		/// 물고기 리스트에서 선택된 물고기 정보 헤더
		/// </summary>
		[SerializeField]
		private FishDetailHeaderUIViewModel _fishDetailHeaderViewModel;
		
		/// <summary>
		/// 물고기 리스트에서 선택된 물고기 정보
		/// </summary>
		[SerializeField]
		private FishDetailInfoUIViewModel _fishDetailInfoViewModel;

		protected override void BindViews()
		{
			_categoryView.BindEvents(FishCategoryView_OnCategoryChanged);
		}

		protected override void UnbindViews()
		{
			_categoryView.UnbindEvents(FishCategoryView_OnCategoryChanged);

			// A pending delayed selection must not run after unbinding, where it would touch views
			// that are no longer bound.
			if (_waitForSelectCategoryIndexCoroutine != null)
			{
				StopCoroutine(_waitForSelectCategoryIndexCoroutine);
				_waitForSelectCategoryIndexCoroutine = null;
			}
		}
		
		/// <summary>
		/// 열 시 받아내야 할 load 과정
		/// </summary>
		public void OnOpen()
		{
			// Selection is cleared first so no stale object keeps focus until the delayed
			// coroutine selects the fish list.
			EventSystem.current.SetSelectedGameObject(null);
			
			_cachedFishList = FishingRecordDataHandler.GetAllFishRecordData();

			// Locked themes are left out of the category list, while the "all" entry is always
			// kept.
			_fishCategoryViewModel.SetItems(CreateCategoryItemModels());
			
			// Reopening before the previous delay has finished would otherwise run UpdateList
			// twice.
			if (_waitForSelectCategoryIndexCoroutine != null)
			{
				StopCoroutine(_waitForSelectCategoryIndexCoroutine);
			}
			
			// StartCoroutine fails on an inactive object, so the first list is built only when
			// this object is active.
			if (isActiveAndEnabled)
			{
				_waitForSelectCategoryIndexCoroutine = StartCoroutine(WaitForSelectCategoryIndex());
			}
		}

		/// <summary>
		/// 닫을 시 실행되는 unload 과정
		/// </summary>
		public void OnClose()
		{
		}

		/// <summary>
		/// 리스트를 업데이트
		/// </summary>
		/// <param name="newIndex">새로운 인덱스</param>
		public void UpdateList(int newIndex)
		{
			var newModel = _fishCategoryViewModel.Models[newIndex];
			
			List<(IFishData, FishRecordData)> fishList;
			if (newModel.IsAllType)
			{
				// The "all" entry shows only unlocked themes, ordered by theme type.
				fishList = _cachedFishList.Where(data => IsThemeUnlocked(data.Item1.ThemeType)).OrderBy(data => data.Item1.ThemeType).ToList();
			}
			else
			{
				fishList = _cachedFishList.Where(data => data.Item1.ThemeType.Equals(newModel.ThemeType)).Where(data => IsThemeUnlocked(data.Item1.ThemeType)).ToList();
			}

			
			// Index still holds the previous category here, so the row last selected under the old
			// theme is saved before the list is replaced.
			var oldModel = _fishCategoryViewModel.Models[_fishCategoryViewModel.Index];
			_cachedListIndexDictionary[oldModel.ThemeType] = _fishListViewModel.SelectedIndex;
			
			// The scroll is reset before the new data comes in, so a position from the old list
			// never points past the end of a shorter list.
			_fishListView.ScrollTo(0);

			_fishListViewModel.UpdateList(fishList);
			
			// A theme seen before returns to its saved row; a new theme stays at the top.
			if (_cachedListIndexDictionary.TryGetValue(newModel.ThemeType, out var newListIndex))
			{
				_fishListView.ScrollTo(newListIndex);
			}

			_fishListViewModel.UpdatePage();

			// 남은 팝업을 끄기 위한 인덱스 삽입
			_fishCategoryViewModel.Index = _fishCategoryViewModel.Index;
		}
		
		
		/// <summary>
		/// 선택된 셀에 대한 상세 설명을 상세 정보 창에 보여줌 <br/>
		/// 단순 표시
		/// </summary>
		/// <param name="fishData"></param>
		/// <param name="fishRecordData"></param>
		public void UpdateDetail(IFishData fishData, FishRecordData fishRecordData)
		{
			_fishDetailHeaderViewModel.UpdateDetail(fishData, fishRecordData);
			_fishDetailInfoViewModel.UpdateDetail(fishData, fishRecordData);
		}

		public void ChangeThemeCategoryInputPerformed(PassiveInputProcessor passiveInputProcessor)
		{
			// Each press moves to the next theme; wrapping past the last entry is left to the
			// category view model.
			_fishCategoryViewModel.Index += 1;
		}

		private void FishCategoryView_OnCategoryChanged(CategoryUIView view, int newIndex)
		{
			UpdateList(newIndex);
		}

		/// <summary>
		/// 조건과 함께 <see cref="FishCategoryUIViewModel.CategoryItemModel"/>을 연산 후 반환함
		/// </summary>
		/// <returns></returns>
		private IEnumerable<FishCategoryUIViewModel.CategoryItemModel> CreateCategoryItemModels()
		{
			var list = from model in _categoryItemModels 
				where model.IsAllType || IsThemeUnlocked(model.ThemeType) 
				select model;

			return list;
		}
		
		/// <summary>
		/// 테마가 해금되었는지 판단함
		/// </summary>
		/// <param name="levelThemeType"></param>
		/// <returns>LevelThemeType에 해당하는 GlobalVariable의 결과를 반환</returns>
		private bool IsThemeUnlocked(LevelThemeType levelThemeType)
		{
			switch (levelThemeType)
			{
				case LevelThemeType.GreenForest:
					return GlobalVariable.Get<bool>(_greenForestThemeUnlocked);
				case LevelThemeType.RainbowForest:
					return GlobalVariable.Get<bool>(_rainbowForestThemeUnlocked);
				case LevelThemeType.StarSeaCave:
					return GlobalVariable.Get<bool>(_starSeaCaveThemeUnlocked);
				default:
					return false;
			}
		}

		private IEnumerator WaitForSelectCategoryIndex()
		{
			// Waits one frame so the category items set in OnOpen exist before the list reads
			// Index and Models.
			yield return null;
			
			UpdateList(_fishCategoryViewModel.Index);
			
			EventSystem.current.SetSelectedGameObject(_fishListView.gameObject);
		}
	}
}
