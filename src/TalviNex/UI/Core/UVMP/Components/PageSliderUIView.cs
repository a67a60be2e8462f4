/*
 * Pages through the children of a contents transform by showing only the child at the current
 * index. It also handles left and right arrows, an optional dot indicator and an index-changed
 * event. Every index change goes through SetIndex, whether it comes from the Index setter, UI move
 * events, a passive input context or MovePageByDirection. SetIndex clamps or wraps the index, sets
 * arrow and child visibility, and reports only real changes. A listener added to the contents
 * object in Awake re-runs this when children change, so the page count follows the hierarchy.
 */
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
	[MovedFrom(true, "TalviNex.UI.Core.UVMP.Components.UGUI", null, null)]
	public class PageSliderUIView : UIView, IMoveHandler
	{
		/// <summary>
		/// Added at runtime to the contents object, because OnTransformChildrenChanged is sent only
		/// to components on the transform whose children changed.
		/// </summary>
		private class OnTransformChildrenChangedEventListener : MonoBehaviour
		{
			public event System.Action OnChildrenChanged;

			private void OnTransformChildrenChanged()
				=> OnChildrenChanged?.Invoke();
		}
		public enum WrapMode
		{
			Clamp,
			Wrap
		}

		[SerializeField, FoldoutAttribute("이벤트")]
		private UnityEvent<int> _onIndexChanged = new();
		
		[SerializeField, BoxGroup("옵션")]
		private WrapMode _wrapMode;

		[SerializeField, BoxGroup("옵션"), Label("화살표 항상 보이기"), ShowIf(nameof(_wrapMode), WrapMode.Clamp), Tooltip("Wrap Mode가 Clamp일 때 페이지를 넘길 수 없는 방향 화살표를 표시할 것인지 여부.")]
		private bool _alwaysShowArrows;

		[SerializeField, Foldout("References")]
		private Transform _contentsParent;

		[SerializeField, Foldout("References")]
		private DotIndicatorUIView _dotIndicatorUIView;

		[SerializeField, Foldout("References")]
		private Image _leftArrowImageView;

		[SerializeField, Foldout("References")]
		private Image _rightArrowImageView;

		private int _index;

		public int Index
		{
			get => _index;
			set => SetIndex(value);
		}

		public int MaxPageCount => _contentsParent.childCount;
		public bool IsLastPage => Index >= MaxPageCount - 1;

		public event UnityAction<int> OnIndexChanged
		{
			add => _onIndexChanged.AddListener(value);
			remove => _onIndexChanged.RemoveListener(value);
		}

		private void Awake()
		{
			var onTransformChildrenChangedEventListener = _contentsParent.gameObject.AddComponent<OnTransformChildrenChangedEventListener>();
			// Removing the handler before adding it keeps it registered once.
			onTransformChildrenChangedEventListener.OnChildrenChanged -= OnContentsChildrenChanged;
			onTransformChildrenChangedEventListener.OnChildrenChanged += OnContentsChildrenChanged;
		}

		private void OnContentsChildrenChanged()
		{
			UpdateDotIndicator();
			// Re-applying the stored index fits it to the new child count and activates the
			// matching child.
			SetIndex(_index);
		}

		private void Start()
		{
			UpdateDotIndicator();
			SetIndex(_index);
		}

		private void UpdateDotIndicator()
		{
			if (_dotIndicatorUIView)
			{
				_dotIndicatorUIView.SetDotCount(MaxPageCount);
				_dotIndicatorUIView.SetIndex(_index);
			}
		}

		private void SetIndex(int index)
		{
			var oldIndex = _index;

			_index = index;

			// With 5 pages, 7 becomes 4 and -1 becomes 0.
			if (_wrapMode == WrapMode.Clamp)
			{
				_index = Mathf.Clamp(_index, 0, MaxPageCount - 1);
			}

			else
			{
				// With 5 pages, index 7 gives 2 and -1 gives -1 + 5 = 4. Zero pages gives 0.
				_index = MaxPageCount > 0 ? _index % MaxPageCount : 0;

				if (_index < 0)
				{
					_index += MaxPageCount;
				}
			}

			// Arrows hide at the ends only in Clamp mode without _alwaysShowArrows. Wrapping
			// always has a page in both directions.
			if (_wrapMode == WrapMode.Clamp && !_alwaysShowArrows)
			{
				_leftArrowImageView.gameObject.SetActive(_index - 1 >= 0);
				_rightArrowImageView.gameObject.SetActive(_index + 1 <= MaxPageCount - 1);
			}

			else
			{
				_leftArrowImageView.gameObject.SetActive(true);
				_rightArrowImageView.gameObject.SetActive(true);
			}

			for (var i = 0; i < MaxPageCount; i++)
			{
				_contentsParent.GetChild(i).gameObject.SetActive(i == _index);
			}

			// Re-applying the same index, as Start and child changes do, stays silent. A clamp
			// that moves the index does notify listeners.
			if (_index != oldIndex)
			{
				_onIndexChanged.Invoke(_index);
				
				if (_dotIndicatorUIView)
				{
					_dotIndicatorUIView.SetIndex(_index);
				}
			}
		}

		[System.Obsolete]
		void IMoveHandler.OnMove(AxisEventData eventData)
		{
			void CancelMoveInput()
			{
			}

			switch (eventData.moveDir)
			{
				case MoveDirection.Left:
					this.MovePageByDirection(-1);
					CancelMoveInput();
					break;
				case MoveDirection.Right:
					this.MovePageByDirection(1);
					CancelMoveInput();
					break;
				
				default:
					break;
			}
		}

		public void MovePageByPassiveInputContext(PassiveInputProcessor sender)
		{
            // Calls with a positive PerformTime are ignored. Only the sign of the x axis value
            // matters further on.
            if (sender.PerformTime > 0)
            {
                return;
            }

			MovePageByDirection(sender.SignedDoubleAxis.x);
		}

		public void MovePageByDirection(int signDirectionValue)
		{
			// Any positive value moves one page forward, any negative value moves one page back,
			// and zero does nothing.
			signDirectionValue = System.Math.Sign(signDirectionValue);
			if (signDirectionValue == 0)
			{
                return;
			}
            Index += signDirectionValue;
            var graphic = signDirectionValue > 0 ? _rightArrowImageView : _leftArrowImageView;
            // The arrow on that side moves to local x 2 or -2 and back, taking 0.05 s each way.
            // DOKill(true) first completes any running nudge, which ends at its start position.
            if (graphic.gameObject.activeInHierarchy)
            {
                graphic.rectTransform.DOKill(true);
                graphic.rectTransform.DOLocalMoveX(signDirectionValue * 2, 0.05f, true).SetLoops(2, LoopType.Yoyo);
            }
        }
	}
}
