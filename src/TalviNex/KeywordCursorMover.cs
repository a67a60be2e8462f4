/*
 * Moves the object's local X back and forth by one unit, half a second each way, in an endless
 * DOTween yoyo loop.
 */
using UnityEngine;
using TMPro;
using PixelCrushers.DialogueSystem;
using Opsive.Shared.Events;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace TalviNex {
    public class KeywordCursorMover : MonoBehaviour {

        void Start() {
            transform.DOLocalMoveX(1, 0.5f).SetEase(Ease.Unset).SetRelative(true).SetLoops(-1, LoopType.Yoyo);
        }

    }
}
