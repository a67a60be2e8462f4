/*
 * Large centre notification for quest acceptance or completion. The payload's flag picks the
 * animator state, the inspector event that fires, and the Dialogue System sequencer message sent
 * on finish. Group and title text come from the quest asset, and the duration is a fixed inspector
 * value.
 */
using PixelCrushers.QuestMachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
	public struct QuestMessageFormat : INotificationArgument
	{
		public PixelCrushers.QuestMachine.Quest Quest;
		public bool  IsComplete;

		public QuestMessageFormat(PixelCrushers.QuestMachine.Quest quest, bool isComplete)
		{
			Quest      = quest;
			IsComplete = isComplete;
		}

		public bool IsValid => true;
	}

	public class QuestNotificationViewer : LargeCenterNotificationViewer
	{
		[SerializeField] string _acceptAnimationStateName   = "Accept";
		[SerializeField] string _completeAnimationStateName = "Complete";
		[SerializeField] float  _duration                   = 3f;

		[SerializeField] private TextMeshProUGUI _groupNameText;
		[SerializeField] private TextMeshProUGUI _questNameText;

		[SerializeField] private UnityEvent _onAccept   = new UnityEvent();
		[SerializeField] private UnityEvent _onComplete = new UnityEvent();

		// Sequencer Message
		[SerializeField] private string _acceptAnimationFinishSequencerMessage   = "QuestAcceptFinish";
		[SerializeField] private string _completeAnimationFinishSequencerMessage = "QuestCompleteFinish";

		/// <summary>
		/// Kept from the payload because the animator state and the finish message are chosen after
		/// Initialize.
		/// </summary>
		bool _isCompletedQuest;

		protected override float  _endTime            => _duration;
		protected override string _animatorStateName => _isCompletedQuest ? _completeAnimationStateName : _acceptAnimationStateName;

		public override void Initialize(INotificationArgument data)
		{
			base.Initialize(data);
			// Direct cast: the presenter creates this viewer only for QuestMessageFormat payloads,
			// and any other type would throw here.
			var  questData = (QuestMessageFormat) data;
			_isCompletedQuest = questData.IsComplete;

			var quest = questData.Quest;
			_groupNameText.text = quest.group.value;
			_questNameText.text = quest.title.value;

			if (_isCompletedQuest)
			{
				_onComplete.Invoke();
			}
			else
			{
				_onAccept.Invoke();
			}
		}

		protected override void OnFinish()
		{
			// Lets Dialogue System sequences waiting on these messages know the accept or complete
			// animation has ended.
			PixelCrushers.DialogueSystem.Sequencer.Message(_isCompletedQuest
				? _completeAnimationFinishSequencerMessage
				: _acceptAnimationFinishSequencerMessage);
		}
	}
}
