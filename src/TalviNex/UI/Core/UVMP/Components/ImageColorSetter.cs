/*
 * Sets an Image's color from a serialized palette by index. The index is clamped into range, so 9
 * on a 3-color palette picks Colors[2], and an empty palette leaves the color unchanged. The
 * component is marked obsolete.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.UI;

#pragma warning disable CS0618

namespace TalviNex.UI.Core.UVMP.Components
{
	[MovedFrom(true, "TalviNex.UI.Core.UVMP.Components.UGUI", null, null), Obsolete("해당 컴포넌트는 더 이상 사용되지 않아야 하며, 필요한 곳의 경우, 대체해야 합니다.")]
	public class ImageColorSetter : MonoBehaviour
	{
		[SerializeField]
		private Image _image;
		public Color[] Colors;

		public void SetColorByIndex(int index)
		{
			if (Colors.Length == 0)
			{
				return;
			}

			index = Mathf.Clamp(index, 0, Colors.Length - 1);
			_image.color = Colors[index];
		}
	}
}
