using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// A horizontal gauge: a primary fill, a secondary fill behind it (e.g. a preview of a change), a text over
    /// it, and step markers placed along it (0 at the left end, 1 at the right).
    /// </summary>
    public class GaugeUIView : UIView
    {
        [SerializeField] private Image _primaryFillView;
        [SerializeField] private Image _secondaryFillView;
        [SerializeField] private TMP_Text _overlayTextView;
        [SerializeField] private RectTransform _stepMarkerContainer;
        [SerializeField] private RectTransform _stepMarkerPrefab;

        private readonly List<RectTransform> _stepMarkers = new List<RectTransform>();
        private Color? _defaultPrimaryFillColor;

        /// <summary>
        /// Raised with the new primary amount whenever it changes.
        /// </summary>
        public event Action<float> OnPrimaryAmountChanged;

        public float PrimaryAmount
        {
            get => _primaryFillView ? _primaryFillView.fillAmount : 0f;
            set
            {
                if (!_primaryFillView)
                    return;

                _primaryFillView.fillAmount = Mathf.Clamp01(value);
                OnPrimaryAmountChanged?.Invoke(_primaryFillView.fillAmount);
            }
        }

        public float SecondaryAmount
        {
            get => _secondaryFillView ? _secondaryFillView.fillAmount : 0f;
            set
            {
                if (_secondaryFillView)
                    _secondaryFillView.fillAmount = Mathf.Clamp01(value);
            }
        }

        public string OverlayText
        {
            get => _overlayTextView ? _overlayTextView.text : string.Empty;
            set
            {
                if (_overlayTextView)
                    _overlayTextView.text = value;
            }
        }

        /// <summary>
        /// The primary fill's color as set up in the prefab.
        /// </summary>
        public Color DefaultPrimaryFillColor
        {
            get
            {
                _defaultPrimaryFillColor ??= _primaryFillView ? _primaryFillView.color : Color.white;
                return _defaultPrimaryFillColor.Value;
            }
        }

        public Color PrimaryFillColor
        {
            get => _primaryFillView ? _primaryFillView.color : DefaultPrimaryFillColor;
            set
            {
                _ = DefaultPrimaryFillColor;
                if (_primaryFillView)
                    _primaryFillView.color = value;
            }
        }

        public void SetAmount(float amount) => PrimaryAmount = amount;

        /// <summary>
        /// Shows one step marker at each position (0 to 1 along the gauge), reusing the markers made before.
        /// </summary>
        public void SetStepPositions(IReadOnlyList<float> positions)
        {
            if (!_stepMarkerContainer || !_stepMarkerPrefab)
                return;

            for (int i = 0; i < positions.Count; i++)
            {
                if (i >= _stepMarkers.Count)
                    _stepMarkers.Add(Instantiate(_stepMarkerPrefab, _stepMarkerContainer));

                var marker = _stepMarkers[i];
                marker.gameObject.SetActive(true);
                var position = Mathf.Clamp01(positions[i]);
                marker.anchorMin = new Vector2(position, marker.anchorMin.y);
                marker.anchorMax = new Vector2(position, marker.anchorMax.y);
                marker.anchoredPosition = new Vector2(0f, marker.anchoredPosition.y);
            }

            for (int i = positions.Count; i < _stepMarkers.Count; i++)
                _stepMarkers[i].gameObject.SetActive(false);
        }
    }
}
