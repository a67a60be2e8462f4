using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	/// <summary>
	/// DataIndex is set by the list before UpdateFromModel and is used to find the cell's record
	/// again.
	/// </summary>
	public interface IFishListItemPresenter : IFancyItemPresenter
	{
		/// <summary>
		/// 셀 갱신에 필요한 인덱스
		/// </summary>
		int DataIndex { get; set; }
		
		/// <summary>
		/// 셀에 물고기 관련 메타 데이터 제공
		/// </summary>
		/// <param name="fishData">사전 정보</param>
		/// <param name="fishRecordData">개인 기록 데이터</param>
		void UpdateFromModel(IFishData fishData, FishRecordData fishRecordData);
	}
}
