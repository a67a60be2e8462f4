/*
 * Runs a single item trade with a merchant from a dialogue. The merchant actor ID and the item
 * definition name come from the first two parameters, and both may be Lua expressions. If either
 * is blank, the merchant is not found or the item is unknown, an error is logged and the command
 * stops before any pause. Otherwise a UI pause is taken and the trade starts. The trade's
 * completion callback stops the command, continues the conversation, shows the dialogue panel and
 * releases the pause.
 */
using System;
using System.Collections;
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem.SequencerCommands;
using PixelCrushers.DialogueSystem;
using TalviNex.ItemTrading;
using UnityEngine;

namespace TalviNex
{
	public class SequencerCommandStartItemTrading : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            // 파라미터 정규화
            string actorID = SequencerUtility.ParseParameterForLuaCode(GetParameter(0), "");
            string itemFileName = SequencerUtility.ParseParameterForLuaCode(GetParameter(1), "");
            // Both parameters must be non-blank, and whitespace-only values count as blank.
            if(string.IsNullOrWhiteSpace(actorID) || string.IsNullOrWhiteSpace(itemFileName))
            {
                Debug.LogError($"[SequencerCommandStartItemTrading] 상인 액터 ID(첫번째 파라미터)나 거래 물품 이름(두번째 파라미터)이 공란입니다.");
                Stop();
                return;
            }

            if(!ItemTradingMerchantObject.TryFindByName(actorID, out var merchantObject))
            {
                Debug.LogError($"[SequencerCommandStartItemTrading] 상인 액터 ID '{actorID}'를 찾지 못했습니다. " +
                    $"액터 오브젝트에 ItemTradingMerchantObject 컴포넌트가 없거나 콘텐츠 DB 테이블에 등록되지 않았을 수도 있습니다.");
                Stop();
                return;
            }

            var itemDefinition = InventorySystemManager.GetItemDefinition(itemFileName);
            if(!itemDefinition)
            {
                Debug.LogError($"[SequencerCommandStartItemTrading] 아이템 이름이 '{itemFileName}'인 아이템을 찾을 수 없습니다.");
                Stop();
                return;
            }

            // 거래 수행
            PauseController.Pause(PauseType.UI, new PauseResumeExecuteInfo(this));
            // Unlike the catalog command, this completion callback ends the whole sequence, with
            // no return to a catalog.
            merchantObject.StartTrading(itemDefinition, () => 
            {
                Stop();

                DialogueManager.Instance.standardDialogueUI.OnContinue();
                DialoguePanelController.SetDialoguePanel(true);

                PauseController.Resume(PauseType.UI, new PauseResumeExecuteInfo(this));
            });

            // 하위 처리가 모두 완료되는 타이밍에 대화창 숨기기 (팝업은 서로 겹치면 버그 발생하기 쉬우므로)
            CallDiffered(() => DialoguePanelController.SetDialoguePanel(false));
        }

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void CallDiffered(Action differedCall)
        {
            // Local iterator run as a coroutine on this component: it waits one frame and then
            // invokes the action.
            IEnumerator cb()
            {
                yield return null;
                differedCall();
            }
            StartCoroutine(cb());
        }
    }
}
