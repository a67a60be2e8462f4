/*
 * Shows a row of dot images cloned from an inactive template child, with one dot drawn in the
 * selected sprite. SetDotCount adds or removes dots and resets them all to the deselected sprite.
 * SetIndex has to be called again after it to mark a dot.
 */
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.UI.Core.UVMP.Components
{
    [MovedFrom(true, "TalviNex.UI.Core.UVMP.Components.UGUI", null, null)]
    public class DotIndicatorUIView : UIView
    {
        [SerializeField] private GameObject _dotTemplate;
        [SerializeField] private Sprite _selectedDotSprite;
        [SerializeField] private Sprite _deselectedDotSprite;
        private int _index;
        private readonly List<Image> _dots = new();

        public void SetDotCount(int count)
        {
            if (_dotTemplate.activeSelf)
                _dotTemplate.SetActive(false);
            // One child is taken to be the template. With the template and 3 dots, a count of 5
            // gives diff 2 and two clones, and a count of 1 gives diff -2.
            var diff = count - (transform.childCount - 1);
            for (var i = 0; i < Mathf.Abs(diff); i++)
            {
                if (diff > 0)
                    Object.Instantiate(_dotTemplate, transform, false).SetActive(true);
                else
                    Destroy(transform.GetChild(transform.childCount - 1 - i).gameObject);
            }
            // An unchanged count keeps the cached dot list and the current sprites, once that list
            // holds the dots (those placed in the prefab are collected on the first call).
            if (diff == 0 && _dots.Count == count)
                return;
            // This overload skips inactive objects, so the hidden template does not enter the
            // list.
            transform.GetComponentsInChildren(_dots);
            foreach (var dot in _dots)
            {
                if (!dot)
                    continue;
                dot.sprite = _deselectedDotSprite;
                ImageHelper.SetPixelNativeSize(dot, 16f);
            }
        }
        
        public void SetIndex(int index)
        {
            if (index < 0 || index >= _dots.Count)
            {
                Debug.LogWarning($"[{nameof(DotIndicatorUIView)}] Index(={index})가 범위를 벗어났습니다.");
                return;
            }
            for (var i = 0; i < _dots.Count; i++)
            {
                var dot = _dots[i];
                if (!dot)
                    continue;
                dot.sprite = i == index ? _selectedDotSprite : _deselectedDotSprite;
                ImageHelper.SetPixelNativeSize(dot, 16f);
            }
        }
    }

}
