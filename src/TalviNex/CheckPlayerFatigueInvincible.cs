/*
 * Condition that reports whether the player's fatigue is currently in its invincible state. It
 * finds the player through PlayerCharacterFinder, then finds the Fatigue component on it.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;


namespace TalviNex
{
    [Category("✫ TalviNex/RecoverableValue")]
    public class CheckPlayerFatigueInvincible : ConditionTask
    {
        protected override bool OnCheck()
        {
            GameObject player = PlayerCharacterFinder.GameObject;
            
            // Either lookup failing logs an error and yields false, so a missing player reads as
            // "not invincible" rather than throwing.
            if (player == null)
            {
                Debug.LogError("플레이어 게임 오브젝트를 찾을 수 없습니다.");
                return false;
            }

            // Searches the player object and its children, so Fatigue may sit on a child object.
            Fatigue fatigue = player.GetComponentInChildren<Fatigue>();
            
            if (fatigue == null)
            {
                Debug.LogError("플레이어 오브젝트로 부터 피로도 컴포넌트를 찾을 수 없습니다.");
                return false;
            }

            return fatigue.IsInvincible;
        }
    }
}
