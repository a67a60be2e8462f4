/*
 * Runs a merchant's item trading loop from a dialogue. The catalog opens first, and picking an
 * item starts a trade that gets OpenTradingCatalog as its callback, so the catalog can open again.
 * The loop ends when the catalog calls FinalizeSequence. The merchant is found by actor name from
 * the first parameter and kept in _merchantObject for every step. The UI pause taken in Awake is
 * released only in FinalizeSequence, and each hop to the next step is delayed one frame through
 * CallDiffered.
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
	public class SequencerCommandOpenItemTradingCatalog : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            // 파라미터 정규화
            string actorID = SequencerUtility.ParseParameterForLuaCode(GetParameter(0), "");
            // An empty or whitespace ID logs an error and stops before any pause is taken, so
            // there is nothing to undo.
            if (string.IsNullOrWhiteSpace(actorID))
            {
                Debug.LogError($"[SequencerCommandStartItemTrading] 아이템 교환 상인 액터 ID(첫번째 파라미터)가 공란입니다.");
                Stop();
                return;
            }

            if (!ItemTradingMerchantObject.TryFindByName(actorID, out _merchantObject))
            {
                Debug.LogError($"[SequencerCommandStartItemTrading] 아이템 교환 상인 액터 ID '{actorID}'를 찾지 못했습니다. " +
                    $"액터 오브젝트에 ItemTradingMerchantObject 컴포넌트가 없거나 콘텐츠 DB 테이블에 등록되지 않았을 수도 있습니다.");
                Stop();
                return;
            }

            // 개시
            PauseController.Pause(PauseType.UI, new PauseResumeExecuteInfo(this));
            // The catalog receives StartTrading for a chosen item and FinalizeSequence for
            // closing. From here on, only FinalizeSequence stops the command and releases the
            // pause.
            _merchantObject.OpenTradingCatalog(StartTrading, FinalizeSequence);
            // 하위 처리가 모두 완료되는 타이밍에 대화창 숨기기 (팝업은 서로 겹치면 버그 발생하기 쉬우므로)
            CallDiffered(() => DialoguePanelController.SetDialoguePanel(false));
        }

        //---------------------------------------------------------------------------------------
        // 상인 오브젝트
        //---------------------------------------------------------------------------------------
        private ItemTradingMerchantObject _merchantObject;

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void OpenTradingCatalog()
        {
            // If the merchant is gone between steps, the sequence is finalized instead of calling
            // into it, so the pause is still released.
            if (!_merchantObject)
            {
                FinalizeSequence();
                return;
            }

            // Delayed by a frame, like every hop, so the trade that called back has returned
            // before the catalog opens again.
            CallDiffered(() => _merchantObject.OpenTradingCatalog(StartTrading, FinalizeSequence));
        }

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void StartTrading(ItemDefinition definition)
        {
            // Same guard as in OpenTradingCatalog: a lost merchant ends the whole sequence.
            if (!_merchantObject)
            {
                FinalizeSequence();
                return;
            }

            // Passing OpenTradingCatalog as the trade's callback is what closes the loop back to
            // the catalog.
            CallDiffered(() => _merchantObject.StartTrading(definition, OpenTradingCatalog));
        }

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void FinalizeSequence()
        {
            // Reached from the catalog's close callback or when the merchant is missing, and the
            // only place this command releases its UI pause.
            Stop();

            DialogueManager.Instance.standardDialogueUI.OnContinue();
            DialoguePanelController.SetDialoguePanel(true);

            PauseController.Resume(PauseType.UI, new PauseResumeExecuteInfo(this));
        }

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void CallDiffered(Action differedCall)
        {
            // Local iterator that waits one frame and then runs the action. It runs as a coroutine
            // on this component, so it needs the component to still exist.
            IEnumerator cb()
            {
                yield return null;
                differedCall();
            }
            StartCoroutine(cb());
        }
    }
}
