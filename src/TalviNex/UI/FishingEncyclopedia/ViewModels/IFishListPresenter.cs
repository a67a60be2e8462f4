using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	/// <summary>
	/// 물고기 갱신, 업데이트 등을 위한 리스트
	/// </summary>
	public interface IFishListPresenter : IFancyScrollPresenter
	{
		/// <summary>
		/// Fills a reused cell from the data at its index, or empties it when that index has no
		/// data.
		/// </summary>
		void OnCellUpdate(IFishListItemPresenter childPresenter);
		
		/// <summary>
		/// 업데이트 여부 플래그들을 초기화(clear)함
		/// </summary>
		/// <param name="childPresenter"></param>
		void ClearFlags(IFishListItemPresenter childPresenter);
	}
}
