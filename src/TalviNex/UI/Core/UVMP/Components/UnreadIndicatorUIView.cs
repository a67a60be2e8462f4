/*
 * Tracks whether this indicator's pivot lies inside every enabled RectMask2D ancestor and raises
 * the visible or invisible event when that changes. The mask list is gathered in Awake and on
 * parent changes, and with no masks the component disables itself. Visibility is checked on
 * enable, on size changes and whenever the world position moves. Enable and parent changes always
 * fire an event, even when nothing changed.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
	public class UnreadIndicatorUIView : UIView
	{
		private List<RectMask2D> _maskers = new();
		/// <summary>
		/// Offset passed to the pivot test for every mask except the last one in the list, which
		/// uses zero.
		/// </summary>
		private static readonly Vector4 _maskOffset = new Vector4(0.5f, 0, 0.5f, 0);

		[SerializeField, Label("마스크에서 보일 때")]
		private UnityEvent<UnreadIndicatorUIView> _onVisibleInMask;

		[SerializeField, Label("마스크에 가려질 때")]
		private UnityEvent<UnreadIndicatorUIView> _onInvisibleInMask;

		public event UnityAction<UnreadIndicatorUIView> OnVisibleInMask
		{
			add => _onVisibleInMask.AddListener(value);
			remove => _onVisibleInMask.RemoveListener(value);
		}
		public event UnityAction<UnreadIndicatorUIView> OnInvisibleInMask
		{
			add => _onInvisibleInMask.AddListener(value);
			remove => _onInvisibleInMask.RemoveListener(value);
		}

		private Vector3 _previousPosition;
		private bool _isInsideOfVisibleArea;

		private void Awake()
		{
			Initialize();
		}

		private void OnEnable()
		{
			UpdateVisibilityForMask(true);
		}

		private void OnTransformParentChanged()
		{
			Initialize();
			UpdateVisibilityForMask(true);
		}

		private void OnRectTransformDimensionsChange()
		{
			UpdateVisibilityForMask(false);
		}

		private void Update()
		{
			if (_previousPosition != this.transform.position)
			{
				_previousPosition = this.transform.position;
				// Only a moved position triggers a check, so a still indicator costs one
				// comparison per frame.
				UpdateVisibilityForMask();
			}
		}

		private void Initialize()
		{
			// includeInactive is false, so only masks on active objects are collected, including
			// one on this object.
			GetComponentsInParent<RectMask2D>(false, _maskers);
			if (_maskers.Count == 0)
			{
				enabled = false;

				return;
			}
		}

		private void UpdateVisibilityForMask(bool initialize = false)
		{
			var isInsideOfVisibleArea = IsInsideOfVisibleArea();
			// initialize forces an event even when the result equals the stored one, so listeners
			// learn the current state on enable and after reparenting.
			if (initialize || _isInsideOfVisibleArea != isInsideOfVisibleArea)
			{
				_isInsideOfVisibleArea = isInsideOfVisibleArea;
				if (isInsideOfVisibleArea)
				{
					_onVisibleInMask?.Invoke(this);
				}
				else
				{
					_onInvisibleInMask?.Invoke(this);
				}
			}
		}

		public bool IsInsideOfVisibleArea()
		{
			if (_maskers == null || _maskers.Count == 0)
			{
				return true;
			}

			var lastMask = _maskers[^1];
			var offset = _maskOffset;
			foreach (var masker in _maskers)
			{
				// Disabled or destroyed masks are skipped. The first mask that does not contain
				// the pivot makes the result false.
				if (masker && masker.enabled)
				{
					if (masker == lastMask)
					{
						offset = Vector4.zero;
					}
					if (!RectTransformHelper.PivotIsInsideOf(this.RectTransform, masker.rectTransform, offset))
					{
						return false;
					}
				}
			}
			return true;
		}

		private void OnDestroy()
			=> _maskers = null;
	}
}
