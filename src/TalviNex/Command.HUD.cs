/*
 * Toggles the HUD, the object named GameVersionUI and every key guide's children, so that argument
 * text starting with "off" hides them and anything else shows them.
 */
using QFSW.QC;
using UnityEngine;

namespace TalviNex
{
	public static partial class SystemCommands
	{
		private static GameObject _gameVersionUIObject;

		[Command]
		private static void SetHUDVisibility(string visible)
		{
			// The check ignores case and reads only the start, so "OFF" and "offline" both hide,
			// while "on" or "no" show.
			if (visible.ToLowerInvariant().StartsWith("off"))
			{
				HUDVisibilityController.Hide(HUDType.All);
				HUDVisibilityController.ForceVisibilityControl = true;
				// GameObject.Find only sees active objects, so the reference is cached here to be
				// able to show the object again after it is deactivated.
				if (_gameVersionUIObject == null)
				{
					_gameVersionUIObject = GameObject.Find("GameVersionUI");
				}

				_gameVersionUIObject.SetActive(false);
				// Passing true includes inactive groups; only each group's direct children are
				// toggled, never the group object itself.
				var keyGuides = Object.FindObjectsOfType<KeyGuideGroup>(true);
				
				foreach (var keyGuide in keyGuides)
				{
					foreach (Transform keyGuideObject in keyGuide.transform)
					{
						keyGuideObject.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				HUDVisibilityController.ForceVisibilityControl = false;
				HUDVisibilityController.Show(HUDType.All);
				if (_gameVersionUIObject != null)
				{
					_gameVersionUIObject.SetActive(true);
				}
				var keyGuides = Object.FindObjectsOfType<KeyGuideGroup>(true);
				
				foreach (var keyGuide in keyGuides)
				{
					foreach (Transform keyGuideObject in keyGuide.transform)
					{
						keyGuideObject.gameObject.SetActive(true);
					}
				}
			}
		}
	}
}
