/*
 * Shows a grade by activating the first N child star Images. OnValidate or the editor button
 * collects those Images, inactive ones included.
 */
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
	/// <summary>
	/// 1, 2, 3성 시각화용 ViewModel
	/// </summary>
	public class GradeUIViewModel : UIViewModel
	{
		/// <summary>
		/// 숫자 별 시각화를 표현하기 위한 Image - 별 이미지
		/// </summary>
		[SerializeField]
		private Image[] _views;

		private void OnValidate()
		{
			_views = GetComponentsInChildren<Image>(true);
		}

		[Button("이미지 찾기")]
		private void FindImages()
		{
			_views = GetComponentsInChildren<Image>(true);
		}
		
		protected override void BindViews()
		{
		}

		protected override void UnbindViews()
		{
		}

		public void SetGrade(int amount)
		{
			for (var index = 0; index < _views.Length; index++)
			{
				var imageView = _views[index];

				// With three images and amount 2, indices 0 and 1 show and 2 hides. An amount of 0
				// hides them all.
				imageView.gameObject.SetActive(index < amount);
			}
		}
	}
}
