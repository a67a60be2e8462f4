using System;

namespace TalviNex
{
	/// <summary>
	/// Notification의 기본 클래스.
	///  Generic 클래스는 많은 타입(AcquireMessage, SystemMessage ... )의 메소드를 어노테이션 하기 불편하다.
	///  그래서 역할에 필요한 인터페이스를 하나 추가하여 다향성을 제공.
	///  특별 기능(Tick 갱신 조정과 같은)이 필요하는 추가 함수 하나를 덤으로 얹어줌.
	/// </summary>
	public abstract class GameNotification
	{
		public enum UpdateMode
		{
			NormalUpdate,
			UnscaledUpdate
		}

		/// <summary>
		/// Overriding 주의!!!!!! GameNotification 클래스의 TickUpdateMode의 구현을 파생 자식클래스에서 덮어씁니다.
		/// 이 점을 유의하세요.
		/// </summary>
		internal abstract UpdateMode TickUpdateMode { get; }
		public abstract void         Tick(float deltaTime);

		/// <summary>
		/// 등록된 모든 객체(Queue, Channel, Object) 등을 초기화하는 메소드.
		/// </summary>
		public abstract void ClearAll();
	}



	/// <summary>
	/// 유니티의 Queue 기반으로 만들어진 Notification 시스템입니다.<br></br>
	///  우선순위 채널을 다루고, Observer 패턴으로 Subject 옵저버인 Presenter에 구독합니다.<br></br>
	/// Presenter Queue에서 송수신하는 타입은 Enqueue가 Adding, Dequeue가 Pulling으로 약칭화 됩니다.<br></br>
	/// </summary>
	/// <typeparam name="TData"></typeparam>
	public class GameNotification<TData> : GameNotification
		where TData : INotificationArgument
	{
		NotificationQueue<TData> _notificationQueue;
		INotificationPresenter<TData> _presenter;

		UpdateMode _updateMode;

		internal override UpdateMode TickUpdateMode => _updateMode;

		// 생성자 파라미터 추가 안해줄 경우, Normal = Update 로 알아서 들어 갈거임.
		public GameNotification(INotificationPresenter<TData> presenter, UpdateMode updateMode = UpdateMode.NormalUpdate)
		{
			// Set the mode before anything else, because TickUpdateMode can be read once
			// construction finishes.
			_updateMode = updateMode;

			_notificationQueue = new NotificationQueue<TData>();
			// Channels must exist for every priority before the presenter is attached, so the
			// first Submit always finds its channel.
			SetDefaultChannel();

			_presenter = presenter;
			// The presenter gets the queue before it becomes an observer, so any callback it
			// receives can already use Queue.
			_presenter.SetQueue(_notificationQueue);

			_notificationQueue.AddObserver(_presenter);
		}

		private void SetDefaultChannel()
		{
			// Creates one default channel per name declared in Priority. A name shared by two
			// values would only reset the same channel again.
			var targetEnums = Enum.GetNames(typeof(Priority));

			foreach (var t in targetEnums)
			{
				if (Enum.TryParse(t, out Priority result))
				{
					_notificationQueue.SetChannel(result, new DefaultNotificationChannel<TData>());
				}
			}
		}

		/// <summary>
		/// 지정한 우선 순위에 재정의 된 채널을 설정합니다.
		/// 타겟 채널에 데이터가 존재할 경우, Drop을 주의하세요.
		/// </summary>
		/// <param name="priority"></param>
		/// <param name="channel"></param>
		public void OverrideChannel(Priority priority, INotificationChannel<TData> channel)
		{
			// Replaces the channel for that priority. Items still queued in the old channel are
			// not carried over.
			_notificationQueue.SetChannel(priority, channel);
		}

		// 옵저버를 추가합니다.
		public void AddObserver(INotificationObserver observer)
		{
			_notificationQueue.AddObserver(observer);
		}


		// 옵저버를 삭제합니다.
		public void RemoveObserver(INotificationObserver observer)
		{
			_notificationQueue.RemoveObserver(observer);
		}

		// Notification은 Unity GameObject가 아니기 때문에 업데이트 메소드를 호출하는 메커니즘을
		// 따로 만들어 줘야 한다.
		public override void Tick(float deltaTime)
		{
			// The queue updates first, so anything it releases this frame is visible to the
			// presenter in the same tick.
			_notificationQueue.OnUpdate(deltaTime);
			_presenter.Tick(deltaTime);
		}

		/// <summary>
		/// 클라이언트가 제출한 데이터를 지정한 우선순위의 Notification Channel로 바로 넣습니다.<br />
		/// </summary>
		/// <param name="data"></param>
		/// <param name="priority"></param>
		public void Submit(TData data, Priority priority)
		{
			Submit(data, new DataFormat(priority));
		}

		/// <summary>
		/// 클라이언트가 제출한 데이터를 지정한 우선순위의 Notification Channel로 넣습니다.<br />
		/// delay가 <= 0일 때만 Notification Channel로 넣어지며, 그 외에는 무시됩니다. <br />
		/// </summary>
		/// <param name="data"></param>
		/// <param name="priority"></param>
		/// <param name="delay"></param>
		public void Submit(TData data, Priority priority, int delay)
		{
			Submit(data, new DataFormat(priority, delay));
		}

		/// <summary>
		/// FireDelay가 <= 0이면 Notification Channel로 넣고, 그 외에는 무시합니다. <br />
		/// </summary>
		/// <param name="data"></param>
		/// <param name="format"></param>
		private void Submit(TData data, DataFormat format)
		{
			// Only a delay of zero or less reaches the queue. The single-priority overload always
			// passes 0.
			if (format.FireDelay <= 0)
			{
				_notificationQueue.Submit(format.Priority, data);
			}
		}

		/// <summary>
		/// 모든 채널을 초기화 합니다.
		/// 전달된 Queue에게 알림으로써 Presenter에 보내진 데이터를 초기화합니다.
		/// </summary>
		public virtual void ClearQueue()
		{
			_notificationQueue.Drain();
		}


		/// <summary>
		/// 특정 채널을 초기화 합니다.
		/// 각 NotificationChannel과 연결된 Presenter에게 알림으로써 Presenter에 보내진 데이터를 초기화합니다.
		/// </summary>
		public virtual void ClearQueue(Priority priority)
		{
			_notificationQueue.Drain(priority);
		}

		/// <summary>
		/// 현재 프리젠터에 노출 중인 뷰를 전부 삭제합니다.
		/// (System, System_Event, Acquire 등, Queue에 이미 등록됐으나 디코더로 해석된 상태)
		/// </summary>
		public virtual void ClearPresenter(Priority priority)
		{
			_presenter.Clear(priority);
		}

		public override void ClearAll()
		{
			ClearQueue();
			// Waiting data is drained first, then everything on screen is cleared. Afterwards
			// neither the queue nor the view holds items.
			_presenter.Clear();
		}

		// 데이터 관리 객체입니다. data와 같은 데이터와 구분할 것.
		// 우선순위와 FireDelay(날라갈 시각)을 담음.
		internal struct DataFormat
		{
			public DataFormat(Priority priority, int fireDelay = 0)
			{
				Priority  = priority;
				FireDelay = fireDelay;
			}

			public Priority Priority  { get; set; }
			public int      FireDelay { get; set; }
		}
	}
}
