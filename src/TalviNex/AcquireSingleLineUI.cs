/*
 * Side-notification line that also shows or hides a store sign, which reset hides again.
 */
using UnityEngine;

namespace TalviNex
{
	public class AcquireSingleLineUI : SingleLineUI
	{
		[SerializeField] private GameObject _storeSign;

		public void SetStoreSign(bool visible)
		{
			if (_storeSign)
			{
				_storeSign.SetActive(visible);
			}
		}

		public override void ResetAll()
		{
			base.ResetAll();
			_storeSign.SetActive(false);
		}
	}
}
