/*
 * Sets one reward icon image to a sprite and resizes the image to that sprite's native size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    [Obsolete]
    public class RewardIconSlot : MonoBehaviour
    {
        [SerializeField] private Image _iconImage;

        public void Setup(Sprite sprite)
        {
            _iconImage.sprite = sprite;
            _iconImage.SetNativeSize();
        }
    }
}
