/*
 * Holding V while cheats are enabled multiplies a float group by _speed (6 by default), and
 * releasing V resets the multiplier to 1; both states can also be set from the console.
 */
using UnityEngine;

namespace TalviNex.Cheat.Command
{
	public class SpeedCommands : MonoBehaviour
	{
		[SerializeField]
		private MultipliedFloatGroup _multipliedFloatGroup;
		
		[SerializeField]
		private float _speed = 6f;

		private bool _isEnabled;

		[QFSW.QC.Command]
		private void EnableCheat()
		{
			_multipliedFloatGroup.Multiplier = _speed;
			_isEnabled = true;
		}

		[QFSW.QC.Command]
		private void DisableCheat()
		{
			_multipliedFloatGroup.Multiplier = 1;
			_isEnabled = false;
		}

		private void Update()
		{
			if (CheatController.Enable)
			{
				// A key-up that happens while cheats are disabled is skipped, so the multiplier
				// keeps _speed until DisableCheat runs.
				if (UnityEngine.Input.GetKeyDown(KeyCode.V))
				{
					EnableCheat();
				}
				else if (UnityEngine.Input.GetKeyUp(KeyCode.V))
				{
					DisableCheat();
				}
			}
		}
	}
}
