/*
 * Calls NotificationCenter.VerifyAll, either through Execute or through the public Clear method.
 */
using GameplayIngredients.Actions;
using UnityEngine;

namespace TalviNex
{
    public class ClearAllNotificationAction : ActionBase
    {
        public override void Execute(GameObject instigator = null)
        {
            Clear();
        }

        public void Clear()
        {
            NotificationCenter.VerifyAll();
        }
    }
}
