/*
 * Shows a quest's title and category in one header viewer. A payload gets its quest either from an
 * asset id through Quest Machine or directly, and it is valid only when that quest exists. Each
 * tick pulls at most one payload. A valid payload maps the quest's group to a field name, which
 * selects the category image and text.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.QuestMachine;
using TalviNex.Quest;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex
{
	public struct QuestHeaderMessageFormat : INotificationArgument
	{
		public PixelCrushers.QuestMachine.Quest Quest { get; }

		public QuestHeaderMessageFormat(string questId)
		{
			Quest = QuestMachine.GetQuestAsset(questId);
		}

		public QuestHeaderMessageFormat(PixelCrushers.QuestMachine.Quest quest)
		{
			Quest = quest;
		}

		/// <summary>
		/// Uses Unity object truthiness, so a missing or destroyed quest asset makes the payload
		/// invalid.
		/// </summary>
		public bool IsValid => Quest;
	}

	public class QuestHeaderNotificationPresenter : NotificationPresenter<QuestHeaderMessageFormat>
	{
		[SerializeField] QuestGroupConverter _questGroupConverter;
		[SerializeField] QuestHeaderNotificationViewer _viewer;

		public override void Tick(float deltaTime)
		{
			if (Queue.HasAny())
			{
				var data = Queue.Pull();
                if(data.IsValid)
                {
					// 보여줄 방식을 결정하는 메소드로 넘어갑니다.
					OpenViewer(data);
				}
			}
		}

		void OpenViewer(QuestHeaderMessageFormat data)
		{
			var quest = data.Quest;

			var questGroup = quest.group.value;
			var fieldName = _questGroupConverter.GetFieldName(questGroup);
            _viewer.SetTitleText(quest.title.value);

			var sprite = _questGroupConverter.GetCategoryImage(fieldName);
			_viewer.SetCategoryImage(sprite);

			var category = _questGroupConverter.GetCategoryText(fieldName);
            _viewer.SetCategoryText(category);

			_viewer.Show();
		}

		public override void Clear()
		{
			// Only hides the viewer; queued payloads are left in place.
			_viewer.Hide();
		}

		public override void OnPull(Priority priority)
		{
		}

		public override void OnSubmit(Priority priority)
		{
		}
	}
}
