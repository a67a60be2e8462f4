using System;
using System.Collections;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// The wait at the water once the line is cast: the fish nibbles (FishTouchEvent) a few times, then bites
    /// (OnStartFishBiteEvent) and can be hooked for a short while; if the player misses it, it lets go and the wait
    /// starts over. The controller stops it (StopAllCoroutines) when the player presses and reads CanHook. Bait
    /// shortens the waits; the equipped bait is shown on the fishing UI.
    /// </summary>
    public class FishingFlow : MonoBehaviour
    {
        [Header("Timing (seconds)")]
        [SerializeField] private Vector2 _waitRange = new Vector2(1.5f, 4f);
        [SerializeField] private Vector2Int _touchCountRange = new Vector2Int(0, 3);
        [SerializeField] private Vector2 _touchIntervalRange = new Vector2(0.4f, 1.0f);
        [SerializeField, Min(0.1f)] private float _hookWindow = 0.8f;
        [SerializeField, Range(0.1f, 1f)] private float _baitWaitMultiplier = 0.6f;

        [Header("Bait UI (optional)")]
        [SerializeField] private Image _baitIcon;
        [SerializeField] private TextMeshProUGUI _baitAmountText;
        [SerializeField] private GameObject _baitRoot;

        private Fish _fish;
        private bool _hasBait;

        public event Action OnStartFishBiteEvent;
        public event Action FishTouchEvent;

        public bool IsFishing { get; private set; }
        public bool CanHook { get; private set; }
        public Fish CurrentFish => _fish;

        public void StartFishingFlow(Fish fish)
        {
            StopAllCoroutines();
            _fish = fish;
            IsFishing = true;
            CanHook = false;
            StartCoroutine(Flow());
        }

        public void InitializeBaitInfo(ItemInfo baitInfo)
        {
            UpdateBaitInfo(baitInfo);
        }

        public void UpdateBaitInfo(ItemInfo baitInfo)
        {
            var item = baitInfo.Item;
            _hasBait = item != null && baitInfo.Amount > 0;

            if (_baitRoot != null)
                _baitRoot.SetActive(_hasBait);
            if (_baitIcon != null)
            {
                _baitIcon.enabled = _hasBait;
                _baitIcon.sprite = _hasBait ? item.ItemDefinition.GetItemIcon() : null;
            }
            if (_baitAmountText != null)
                _baitAmountText.text = _hasBait ? baitInfo.Amount.ToString() : string.Empty;
        }

        private IEnumerator Flow()
        {
            while (true)
            {
                CanHook = false;
                float multiplier = _hasBait ? _baitWaitMultiplier : 1f;
                yield return new WaitForSeconds(UnityEngine.Random.Range(_waitRange.x, _waitRange.y) * multiplier);

                int touches = UnityEngine.Random.Range(_touchCountRange.x, _touchCountRange.y + 1);
                for (int i = 0; i < touches; i++)
                {
                    FishTouchEvent?.Invoke();
                    yield return new WaitForSeconds(UnityEngine.Random.Range(_touchIntervalRange.x, _touchIntervalRange.y));
                }

                CanHook = true;
                OnStartFishBiteEvent?.Invoke();
                yield return new WaitForSeconds(_hookWindow);
            }
        }

        private void OnDisable()
        {
            IsFishing = false;
            CanHook = false;
        }
    }
}
