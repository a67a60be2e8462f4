/*
 * Re-applies the category view's current index one frame after every enable, passing true; no view
 * events are bound.
 */
using System.Collections;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.MailBox.ViewModels
{
	public class MailListCategoryUIViewModel : UIViewModel<CategoryUIView>
	{
		protected override void OnEnable()
		{
			base.OnEnable();
			StartCoroutine(Wrapper());
			IEnumerator Wrapper()
			{
				yield return null;
				_view.SetIndex(_view.Index, true);
			}
		}
		protected override void BindViews()
		{ }
		protected override void UnbindViews()
		{ }
	}
}
