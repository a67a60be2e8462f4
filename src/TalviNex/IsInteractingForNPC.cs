/*
 * Condition that reports whether a given GameObject is currently interacting with an NPC. It reads
 * an NPCInteractionMarker component on that object.
 */
using NodeCanvas.Framework;
using TalviNex.NodeCanvas;
using UnityEngine;

namespace TalviNex
{
	public class IsInteractingForNPC : ConditionTask
	{
		public BBParameter<GameObject> GameObjectToCheck;

		protected override string info
		{
			get
			{
				return $"{NodeCanvasExtension.ShowMostUsefulBBParameterInfo(GameObjectToCheck)}" +
				       $"가 NPC와 상호작용 중인지 판별합니다.";
			}
		}

		protected override bool OnCheck()
		{
			if (GameObjectToCheck.value == null)
			{
				return false;
			}
			
			// An object without an NPCInteractionMarker counts as not interacting. This is judged
			// the same way as a marker whose IsInteracting is false.
			bool isRightTarget = GameObjectToCheck is { isNoneOrNull: false }
			                     && GameObjectToCheck.value.TryGetComponent(out NPCInteractionMarker marker)
			                     && marker.IsInteracting;

			return isRightTarget;
		}
	}
}
