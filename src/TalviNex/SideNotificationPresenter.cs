using UnityEngine;

namespace TalviNex
{
	/// <summary>
	/// Acquire 에 대한 처리를 담당하는 NotificationPresenter 입니다.
	/// NotificationQueue에 데이터가 있을 때 Pull하여 화면에 출력해줍니다.
	/// 큐가 비어있으면 아무 행동도 하지 않습니다.
	/// </summary>
	public abstract class SideNotificationPresenter<T> : NotificationPresenter<T> where T : INotificationArgument
	{
		// Acquire 메시지를 표시할 동적 UI 개체의 Prefab 입니다.
		[SerializeField] NotificationSingleLineUI _prefab;

		// 비활성화된 UI 개체들을 보관 할 Pivot 입니다.
		[SerializeField] RectTransform _deactivePivot;

		[Header("획득 정보 UI의 이동 정보 설정")]
		[SerializeField] TweeningChildren _tweeningChildren;

		[Header("정규화된 Curve를 사용해야합니다. (값과 시간이 모두 0 ~ 1 사이)")]
		[SerializeField] AnimationCurve _curve;

		// 보이기 가능한 최대 갯수 입니다.
		// 초과한 항목의 UI 개체는 off 됩니다.
		[Header("동시에 화면에 등장할 수 있는 시스템 메시지의 최대 갯수")]
		[SerializeField]
		private float _maxQueue = 3;

		// 라인이 등장하는 시간의 간격 (0.01 ~ 1 초)
		[Header("등장에 소요되는 시간 간격")]
		[Range(0.01f, 1)]
		[SerializeField]
		private double _minimumThreshold = 0.1f;

		// 라인이 등장하기 위해 움직이는 시간
		[SerializeField]
		private float _lineTravelTime = 0.4f;

		// 한 라인 간 거리 차이
		[SerializeField]
		private float _differenceBetweenLine = -120.0f;

		[Header("지정된 최대 갯수를 넘겼을 때, FadeOut을 할 지 결정합니다.")]
		[SerializeField]
		private bool _fadeOutOnExcceedMaxCount = true;

		UIComponentPool<NotificationSingleLineUI> _pool;
		/// <summary>
		/// Both the spacing threshold and the elapsed time are kept in whole milliseconds. Repeated
		/// float addition therefore does not drift.
		/// </summary>
		long _millisecondMinimumThreshold;
		long _elaspedMilliseconds;

		// Notification Element이 Off된 상태로 모여있을 곳을 가리키는 Pivot을 받는 프로퍼티입니다.
		private Transform ActivePivot   => _tweeningChildren.Pivot;
		private Transform DeActivePivot => _deactivePivot;

		// 보여줄 방식을 고안 시켜주는 추상 메소드
		protected abstract void SetView(NotificationSingleLineUI viewer, T data);

		// 플레이 모드가 아니더라고 런타임 외에 어떤 일이 일어나면, OnValidate를 호출함으로써 밀리초를 재계산 합니다.
		void OnValidate()
		{
			// Recomputed here so that changes made in the inspector take effect without
			// re-entering play mode.
			_millisecondMinimumThreshold = ToMillisecond(_minimumThreshold);
			_tweeningChildren.Initialize(_lineTravelTime, _differenceBetweenLine, _curve);
		}

		// 인스펙터에서 조작된 입력 값을 밀리초로 변환 후 엘리먼트의 요소들을 풀링해둡니다.
		private void Awake()
		{
			_millisecondMinimumThreshold = ToMillisecond(_minimumThreshold);
			_elaspedMilliseconds         = 0;
			_tweeningChildren.Initialize(_lineTravelTime, _differenceBetweenLine, _curve);

			// Spare lines are parked under the inactive pivot. On return they are reset, along
			// with any tween state, so a reused line shows no leftover content.
			_pool = new UIComponentPool<NotificationSingleLineUI>(
				DeActivePivot,
				onCreate: () => Instantiate(_prefab),
				onReturn: e =>
				{
					e.ResetAll();

					if (e.TryGetComponent(out TweenableUIElement tweenableElement))
					{
						tweenableElement.ResetAll();
					}
				}
			);
		}

		// 라인을 갱신시킵니다, 진행 시 Line의 모션 이벤트가 출력됩니다.
		public override void Tick(float deltaTime)
		{
			// At most one line appears per tick, and only after the spacing interval has passed.
			// For example, at 0.1 s and 60 fps, a new line appears about every 6 frames.
			if (Queue.HasAny() && _elaspedMilliseconds >= _millisecondMinimumThreshold)
			{
				_elaspedMilliseconds = 0;
				var data = Queue.Pull();

				if (!data.IsValid)
				{
					// Invalid data is skipped without using up the spacing wait, so the next item
					// can appear on the following tick.
					_elaspedMilliseconds = _millisecondMinimumThreshold;
				}
				else
				{
					var line = _pool.Pulling();
					line.transform.SetParent(ActivePivot);
					// The newest line goes last among the siblings. The index passed to ForEach
					// below follows the order kept by the tweening children.
					line.transform.SetAsLastSibling();

					SetView(line, data);

					line.gameObject.SetActive(true);
					line.OnShow.Invoke();
					_tweeningChildren.Push(line.GetComponent<RectTransform>());

					// 갯수가 초과되면 FadeOut -> 풀로 돌아감.
					if (_tweeningChildren.Count > _maxQueue)
					{
						_tweeningChildren.ForEach<NotificationSingleLineUI>((e, index) =>
						{
							if (index >= _maxQueue)
							{
								if (_fadeOutOnExcceedMaxCount)
								{
									e.ForceSetStep(NotificationSingleLineUI.ViewStep.FadeOut);
								}
								else
								{
									e.ForeEnd();
								}
							}
						});
					}
				}
			}

			/*
			 * [재활용 코드]
			 * 라인을 전부 출력하고, 다 실행했을 때 FadeOut + 이동한 다음 BackToPool이 되어야 함.
			 * (Active Element Component = NotificationSingleLine)
			 */
			for (int i = 0; i < ActivePivot.childCount;)
			{
				NotificationSingleLineUI line = ActivePivot.GetChild(i).GetComponent<NotificationSingleLineUI>();

				if (line != null && line.Progress(deltaTime) >= 1f)
				{
					_pool.Return(line);
				}
				else
				{
					++i;
				}
			}

			/*
			 * 매 프레임 더하는 deltaTime의 값을 ms 단위(longT = milliseconds)로 변환합니다.
			 */
			_elaspedMilliseconds += ToMillisecond(deltaTime);
		}

		public override void Clear()
		{
			// Every line is forced to its end and returned. Children without a
			// NotificationSingleLineUI are left in place.
			for (int i = 0; i < ActivePivot.childCount;)
			{
				NotificationSingleLineUI line = ActivePivot.GetChild(i).GetComponent<NotificationSingleLineUI>();

				if (line != null)
				{
					line.ForeEnd();
					_pool.Return(line);
				}
				else
				{
					++i;
				}
			}
		}

		public override void OnPull(Priority priority)
		{
		}

		public override void OnSubmit(Priority priority)
		{
		}

		/// <summary>
		/// Rounds to the nearest millisecond, with halves rounded away from zero. For example,
		/// 0.0166 s gives 17 ms and 0.0004 s gives 0 ms.
		/// </summary>
		private long ToMillisecond(double deltaTime)
		{
			// deltaTime의 초를 밀리초로 변환해줍니다. (계산 오차 보정, 0.5)을 더하거나,
			// 빼줘서 반올림 보정을 해줌.
			return (long) (deltaTime * 1000 + (deltaTime > 0 ? 0.5 : -0.5));
		}
	}
}
