/*
 * Backs the fish scroll list with one DataModelPointer per fish and record pair. UpdateList
 * rebuilds the pointers and refreshes the cells, and each cell pulls its row through OnCellUpdate.
 * Selecting a cell clears its record flags, and moving or UpdatePage sends the selected row to the
 * detail panes.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	public class FishListUIViewModel : FancyScrollUIViewModel<IFishListItemPresenter>, IFishListPresenter
	{
		private List<DataModelPointer> _modelList = new List<DataModelPointer>();

		public override int ItemCount => _modelList?.Count ?? 0;

		private class DataModelPointer
		{
			public int DataIndex { get; set; }
			
			/// <summary>
			/// 물고기 설명 클래스 <br/>
			/// 시트 데이터 같은 raw 데이터는 아님
			/// </summary>
			public IFishData FishData { get; set; }

			/// <summary>
			/// 개인 기록 데이터
			/// </summary>
			public FishRecordData FishRecordData { get; set; }

			public DataModelPointer(int dataIndex, IFishData fishData, FishRecordData fishRecordData)
			{
				DataIndex = dataIndex;
				FishData = fishData;
				FishRecordData = fishRecordData;
			}
		}

		[SerializeField]
		private FishListAreaUIViewModel _fishListAreaUIViewModel;

		public void UpdateList(List<(IFishData, FishRecordData)> list)
		{
			_modelList.Clear();

			// Select is lazy and AddRange enumerates it once. Each pointer keeps its position in
			// the new list, so the third fish gets DataIndex 2.
			var mappedList = list.Select((data, index) =>
			{
				var (fishData, fishRecordData) = data;
				
				return new DataModelPointer(index, fishData, fishRecordData);
			});
			
			_modelList.AddRange(mappedList);
			
			RefreshViewData();
		}
		

		public override void OnCellUpdate(IFishListItemPresenter childPresenter)
		{
			var index = childPresenter.Index;
			// Spare cells past the last row, or any out-of-range index, are cleared instead of
			// filled.
			if (_modelList == null || index < 0 || index >= _modelList.Count)
			{
				childPresenter.ClearContent();

				return;
			}
			
			var item = _modelList[childPresenter.Index];

			childPresenter.DataIndex = item.DataIndex;
			childPresenter.UpdateFromModel(item.FishData, item.FishRecordData);
		}

		public void ClearFlags(IFishListItemPresenter childPresenter)
		{
			// Looks up the row by the DataIndex the cell received in OnCellUpdate. A null record,
			// for a fish not yet caught, has no flags to clear.
			_modelList[childPresenter.DataIndex].FishRecordData?.ClearUpdatedFlags();
		}

		protected override void OnMove(MoveDirection moveDirection)
		{
			base.OnMove(moveDirection);

			UpdatePage();
		}

		public void UpdatePage()
		{
			// Expects SelectedIndex to fall inside _modelList.
			var targetModel = _modelList[SelectedIndex];

			_fishListAreaUIViewModel.UpdateDetail(targetModel.FishData, targetModel.FishRecordData);
		}
	}
}
