/*
 * Swaps one image's sprite to match a progress state. The sprite is looked up in a dictionary that
 * is built from the serialized state-sprite pairs on the first SetProgress call and reused after
 * that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class ProgressIndicator : MonoBehaviour
    {
        public enum Progress
        {
            Disable,
            InProgress,
            Success
        }

        [SerializeField] private Image _progressImageView;
        [SerializeField] private ProgressSprite[] _progressSprites;

        [Serializable]
        private struct ProgressSprite
        {
            public Progress ProgressState;
            public Sprite Sprite;
        }

        private Dictionary<Progress, Sprite> _progressSpriteDictionary = new Dictionary<Progress, Sprite>();
        private bool _isDictionaryUpdated;

        private void UpdateDictionary()
        {
            // Add throws on a repeated ProgressState. The flag is set only after the loop, so a
            // build that fails is cleared and retried on the next call.
            _progressSpriteDictionary.Clear();
            foreach (var progressSprite in _progressSprites)
            {
                _progressSpriteDictionary.Add(progressSprite.ProgressState, progressSprite.Sprite);
            }
            _isDictionaryUpdated = true;
        }

        public void SetProgress(Progress progress)
        {
            if (!_isDictionaryUpdated)
            {
                UpdateDictionary();
            }
            // A state with no serialized pair gets the default value, so the image's sprite
            // becomes null.
            _progressImageView.sprite = _progressSpriteDictionary.GetValueOrDefault(progress);
        }
    }
}
