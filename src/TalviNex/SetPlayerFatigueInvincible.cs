/*
 * Action that finds the player object, takes the Fatigue component from it or its children, and
 * sets its IsInvincible flag to the node's value. If either lookup returns null, it logs an error
 * and fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/RecoverableValue")]
    public class SetPlayerFatigueInvincible : ActionTask
    {
        public bool IsInvincible;

        protected override void OnExecute()
        {
            GameObject player = PlayerCharacterFinder.GameObject;
            if (player == null)
            {
                Debug.LogError("플레이어 게임 오브젝트를 찾을 수 없습니다.");
                EndAction(false);
                return;
            }

            // GetComponentInChildren also checks the player object itself.
            Fatigue fatigue = player.GetComponentInChildren<Fatigue>();
            if (fatigue == null)
            {
                Debug.LogError("플레이어 오브젝트로 부터 피로도 컴포넌트를 찾을 수 없습니다.");
                EndAction(false);
                return;
            }

            fatigue.IsInvincible = IsInvincible;
            EndAction(true);
        }
    }
}
