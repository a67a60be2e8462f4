/*
 * Shows one large centre-screen notification at a time and chooses its prefab by payload type.
 * Each tick pulls the next queued payload only while the active pivot has no children, then
 * instantiates and initializes a viewer for it. It advances every active viewer and moves finished
 * ones to the inactive pivot, where they are destroyed. The priority reported on the last pull
 * lets a priority-specific clear affect only the message being shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
	public class LargeCenterNotificationPresenter : NotificationPresenter<INotificationArgument>
	{
		[Header("처리중인 메시지를 보관할 Pivot")]
		[SerializeField] private Transform _activePivot;

		[Header("풀링할 요소를 보관할 Pivot")]
		[SerializeField] private Transform _deactivePivot;

		[Header("퀘스트 알림 Prefab")]
		[SerializeField] private QuestNotificationViewer _questNotificationViewerPrefab;

		[Header("지역 진입 알림 Prefab")]
		[SerializeField] private ZoneEnterNotificationViewer _zoneEnterNotificationViewerPrefab;

		[Header("도감 랭크 상승 알림 Prefab")]
		[SerializeField] private LargeCenterNotificationViewer _encyclopediaTierUpNotificationViewerPrefab;

		/// <summary>
		/// The active pivot's child count serves as the number of shown viewers, so anything
		/// parented there blocks new pulls.
		/// </summary>
		private int _activeCount => _activePivot.childCount;

		/// <summary>
		/// -1 matches no priority until the first pull.
		/// </summary>
		private int _currentPriority = -1;

		public override void Tick(float deltaTime)
		{
			if (Queue.HasAny() && _activeCount < 1)
			{
				INotificationArgument source = Queue.Pull();
                if(source.IsValid)
                {
					LargeCenterNotificationViewer viewer = CreateNotificationViewer(source);
					viewer.transform.SetParent(_activePivot);
					viewer.transform.SetAsLastSibling();
					viewer.gameObject.SetActive(true);
					viewer.Initialize(source);
				}
            }

			// The index advances only when a child stays, because reparenting a finished viewer
			// shifts the next child into the same index.
			for (int i = 0; i < _activeCount; )
			{
				if (_activePivot.GetChild(i).TryGetComponent(out LargeCenterNotificationViewer viewer) && viewer.Progress(deltaTime))
				{
					viewer.gameObject.SetActive(false);
					viewer.transform.SetParent(_deactivePivot, false);
				}
				else
				{
					++i;
				}
			}

			if(_deactivePivot.childCount > 0)
			{
				// Everything moved to the inactive pivot, whether by this tick or by Clear, is
				// destroyed here rather than reused.
				foreach (Transform child in _deactivePivot)
				{
					Destroy(child.gameObject);
				}
			}
		}

		public override void Clear()
		{
			for(int i = 0; i < _activePivot.childCount; )
			{
				if(_activePivot.GetChild(i).TryGetComponent(out LargeCenterNotificationViewer viewer))
				{
					viewer.ForceEnd();
					viewer.gameObject.SetActive(false);
					viewer.transform.SetParent(_deactivePivot, false);
				}
				else
				{
					++i;
				}
			}
		}

		public override void Clear(Priority priority)
		{
			if ((int)priority == _currentPriority)
			{
				Clear();
			}
		}

		public override void OnPull(Priority priority)
		{
			_currentPriority = (int)priority;
		}

		public override void OnSubmit(Priority priority)
		{
		}

		private LargeCenterNotificationViewer CreateNotificationViewer(INotificationArgument data)
		{
			LargeCenterNotificationViewer prefab;
			switch (data)
			{
				case QuestMessageFormat _:
					prefab = _questNotificationViewerPrefab;
					break;

				case ZoneEnterMessageFormat _:
					prefab = _zoneEnterNotificationViewerPrefab;
					break;

				case RankUpMessageFormat _:
					prefab = _encyclopediaTierUpNotificationViewerPrefab;
					break;

				default:
					return null;
			}

			return Instantiate(prefab, _activePivot);
		}
	}
}
