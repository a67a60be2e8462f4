/*
 * After each Update, and in edit mode as well, enables the bound Image only while it has a sprite
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
	[ExecuteAlways]
	public class ImageVisibilityBySpriteUIViewModel : UIViewModel<Image>
	{
		protected override void BindViews() { }
		protected override void UnbindViews() { }

		private void LateUpdate()
		{
			_view.enabled = _view.sprite;
		}
	}
}
