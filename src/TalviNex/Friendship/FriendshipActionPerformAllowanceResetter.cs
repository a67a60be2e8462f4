/*
 * Component whose public method clears every character's daily action allowances through
 * FriendshipHandler.
 */
using UnityEngine;

namespace TalviNex.Friendship
{
    internal class FriendshipActionPerformAllowanceResetter : MonoBehaviour
    {
        public void ResetAllFriendshipActionPerformAllowances()
        {
            FriendshipHandler.ResetAllFriendshipActionPerformAllowances();
        }
    }
}
