/*
 * Sends a configured message when the drawn creature's encyclopedia unlock count is exactly 1; ids
 * without encyclopedia info and higher counts send nothing.
 */
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    public class QuillNewCreatureDrawMessageSender : MonoBehaviour
    {
        [SerializeField] private string _messageText;

        public void UnityEvent_SendNewCreatureDrawMessage(string drawingTargetID)
        {
            if (Encyclopedia.TryGetEncyclopediaInfo(drawingTargetID, out var drawTargetInfo))
            {
                if (drawTargetInfo.UnlockCount == 1)
                {
                    Messager.Send(_messageText);
                }
            }
        }
    }
}
