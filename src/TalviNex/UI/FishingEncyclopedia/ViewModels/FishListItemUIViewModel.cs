using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	/// <summary>
	/// One scroll cell for a fish; unknown fish show "???" and a special slot state instead of
	/// their details.
	/// </summary>
	public class FishListItemUIViewModel : FancyScrollItemUIViewModel<IFishListPresenter>, IFishListItemPresenter
	{
		public int DataIndex { get; set; } = -1;
		
		/// <summary>
		/// 뷰가 갱신된 상황일 때 나타날 갱신됨 표시 <br/>
		/// 새로운 물고기를 잡았을 때 켜지는 오브젝트
		/// </summary>
		[SerializeField]
		private GameObject _newIndicatorUIView;

		/// <summary>
		/// 뷰가 갱신된 상황일 때 나타날 갱신됨 표시 <br/>
		/// 필요한 조건 물고기를 잡았을 때 켜지는 오브젝트
		/// </summary>
		[SerializeField]
		private UnreadIndicatorUIView _unreadIndicatorUIView;

		/// <summary>
		/// 강조 부각용 오브젝트
		/// </summary>
		[SerializeField]
		private GameObject _cursor;

		/// <summary>
		/// 이름 텍스트를 스크롤해줌
		/// </summary>
		[SerializeField]
		private TextScroller _textScroller;
		
		/// <summary>
		/// 물고기 이름
		/// </summary>
		[SerializeField]
		private TextMeshProUGUI _nameLabelView;

		/// <summary>
		/// 물고기 아이템 UI
		/// </summary>
		[SerializeField]
		private ItemSlotUIView _itemSlotUIView;
		
		/// <summary>
		/// 변종 표시
		/// </summary>
		[SerializeField]
		private IndexedImageUIViewModel _variantIndexedImageUIViewModel;
		
		/// <summary>
		/// 조건 달성 표시
		/// </summary>
		[SerializeField]
		private IndexedImageUIViewModel _goalIndexedImageUIViewModel;

		/// <summary>
		/// 등급 표시
		/// </summary>
		[SerializeField]
		private GradeUIViewModel _gradeUIViewModel;
		
		public string Name
		{
			get => _nameLabelView.text;
			set => _nameLabelView.text = value;
		}

		protected override void OnUpdateContent()
		{
			ParentPresenter.OnCellUpdate(this);
		}

		protected override void OnUpdatePosition(float position)
		{
		}

		protected override void OnSelect()
		{
			_textScroller.StartScroll();
			_cursor.SetActive(true);

			// Selecting a cell clears the record's new and updated flags, so the marks go away on
			// the next redraw.
			ParentPresenter.ClearFlags(this);
		}

		protected override void OnDeselect()
		{
			_textScroller.StopScroll();
			_unreadIndicatorUIView.gameObject.SetActive(false);
			_newIndicatorUIView.SetActive(false);
			_cursor.SetActive(false);
		}

		public override void ClearContent()
		{
			Name = string.Empty;
			_itemSlotUIView.ClearContent();
		}

		/// <summary>
		/// 물고기 Payload 레코드로부터 데이터를 받아와서 화면에 출력함
		/// </summary>
		/// <param name="fishData">물고기 사전 정보</param>
		/// <param name="fishRecordData">개인 기록 데이터</param>
		public void UpdateFromModel(IFishData fishData, FishRecordData fishRecordData)
		{
			_itemSlotUIView.SetItem(fishData.Item);
			_gradeUIViewModel.SetGrade((int) fishData.Grade);
			
			// Every marker is reset first because cells are reused for other fish while scrolling.
			_cursor.SetActive(false);
			_newIndicatorUIView.SetActive(false);
			_unreadIndicatorUIView.gameObject.SetActive((false));
			
			// A null record means the fish has not been caught, so the name and markers stay
			// hidden.
			if (fishRecordData == null)
			{
				Name = "???";
				_variantIndexedImageUIViewModel.Index = 0;
				_goalIndexedImageUIViewModel.Index = 0;
				
				_itemSlotUIView.SetState(ItemSlotUIViewState.Hidden);
				
				return;
			}
			
			_newIndicatorUIView.SetActive(fishRecordData.IsNewNormalFishUpdated);
			
			// The new mark takes priority; the unread mark shows only when the fish is not itself
			// new.
			if (!fishRecordData.IsNewNormalFishUpdated)
			{
				_unreadIndicatorUIView.gameObject.SetActive(fishRecordData.IsUpdated);
			}
			else
			{
				_unreadIndicatorUIView.gameObject.SetActive(false);
			}
			
			Name = fishData.LocalizedName;
			
			_itemSlotUIView.SetState(ItemSlotUIViewState.Normal);
			
			UpdateIcon(fishData, fishRecordData);
		}

		private void UpdateIcon(IFishData fishData, FishRecordData fishRecordData)
		{
			// Zero shows no variant and one shows that a variant has been caught.
			var variantIndex = System.Convert.ToInt16(fishRecordData.VariantCatchCount > 0);
			_variantIndexedImageUIViewModel.Index = variantIndex;
			
			// Goal icon index from 0 to 2 counts how many of the two goals are met; for example,
			// normal met with variant not met gives 1.
			var goalIndex = System.Convert.ToInt16(fishRecordData.NormalCatchCount >= fishData.NormalGoalScore) +
				System.Convert.ToInt16(fishRecordData.VariantCatchCount >= fishData.VariantGoalScore);
			_goalIndexedImageUIViewModel.Index = goalIndex;
		}
	}
}
