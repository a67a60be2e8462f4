/*
 * Creates, tracks and removes procedurally generated potion delivery quests on the QuestGiver of
 * the same GameObject. A static pool of PotionDeliveryData assets is loaded once and shared by
 * every generator. GenerateQuest filters that pool to the entries owned by this giver, hands it to
 * each available PotionDeliveryQuest of a group, and adds every quest that comes back. While
 * enabled, the component listens for quest state changes: when the player accepts a delivery quest
 * and the player's journal then holds the group's maximum from this giver, the group's quests in
 * the giver's list are disabled. RetrieveQuest undoes an acceptance and reopens the group.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex.Core.Delivery.Potion
{
    /// <summary>
    /// RequireComponent makes sure Awake finds a QuestGiver, and the negative execution order runs
    /// Awake and OnEnable before scripts at the default order.
    /// </summary>
    [RequireComponent(typeof(QuestGiver))]
    [DefaultExecutionOrder(-100)]
    public class DeliveryQuestGenerator : MonoBehaviour, IMessageHandler
    {
        /// <summary>
        /// Groups are looked up by tag, and the first match wins, so tags should be distinct.
        /// </summary>
        [SerializeField]
        private List<DeliveryQuestGroup> _questGroups = new();

        private QuestGiver _questGiver;
        /// <summary>
        /// Static and loaded once, before any scene loads, from the Resources subfolder
        /// PotionDeliveryData; every generator reads the same array and filters it per giver.
        /// </summary>
        private static PotionDeliveryData[] _deliveryDataPool;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void LoadDeliveryData()
        {
            _deliveryDataPool = Resources.LoadAll<PotionDeliveryData>("PotionDeliveryData");
        }

        private void Awake()
        {
            _questGiver = GetComponent<QuestGiver>();
        }

        private void OnEnable()
        {
            // Listens for every "Quest State Changed" message whatever its parameter; OnDisable
            // removes the listener so a disabled generator stops reacting.
            MessageSystem.AddListener(this, "Quest State Changed", string.Empty);
        }

        private void OnDisable()
        {
            MessageSystem.RemoveListener(this);
        }

        void IMessageHandler.OnMessage(MessageArgs args)
        {
            // 퀘스트가 변경되었을 때 다른 퀘스트들의 상태를 Unknown으로 바꾸는 로직

            if (args.firstValue is not null)
            {
                // Only messages without a first value get past this check, so messages that carry
                // one are ignored.
                return;
            }

            object arg = args.sender;
            PixelCrushers.QuestMachine.Quest quest = arg as PixelCrushers.QuestMachine.Quest;

            // Quests without a delivery data container, or not procedurally generated, are left
            // alone.
            if (quest is null || !quest.IsPotionDeliveryQuest())
            {
                return;
            }

            // 수락했을 경우
            if (quest.GetState().Equals(QuestState.Active))
            {
                SetOtherQuestsUnknown();
            }

            // 다른 퀘스트의 상태를 Unknown으로 만들어줌
            void SetOtherQuestsUnknown()
            {
                string tag = quest.GetPotionDeliveryQuestGroupTag();

                // Counts the delivery quests of this tag from this giver in the player's journal,
                // whatever their state. For example, with a group maximum of 2 and two such quests
                // in the journal, 2 >= 2 disables the group.
                int questCount = GetAcceptedQuestCount(tag);

                DeliveryQuestGroup questGroup = GetDeliveryQuestGroup(tag);

                // 해당 퀘스트의 그룹 수만큼 수락했다면
                if (questGroup is not null && questCount >= questGroup.MaxAcceptedQuestCount)
                {
                    SetQuestStateWithinSameQuestGroup(tag, QuestState.Disabled);
                }
            }
        }

        [Button]
        public void GenerateAll()
        {
            if (HasProceduralQuest())
            {
                // Generating twice would duplicate quests, so an existing delivery quest in the
                // giver's list blocks the whole batch; call DestroyAll first to regenerate.
                Debug.LogWarning($"[{nameof(DeliveryQuestGenerator)}] '{_questGiver.id}'에게는 이미 물약 납품 퀘스트가 존재합니다.");
                return;
            }

            foreach (DeliveryQuestGroup group in _questGroups)
            {
                // Groups whose activation condition is currently false are skipped.
                if (group.IsTrue)
                {
                    GenerateQuest(group);
                }
            }
        }

        public void DestroyAll()
        {
            // 모든 절차적으로 생성된 퀘스트를 삭제
            for (int i = 0; i < _questGiver.questList.Count; i++)
            {
                PixelCrushers.QuestMachine.Quest quest = _questGiver.questList[i];

                if (DestroyQuest(quest))
                {
                    // Removing the quest shifts the later entries down by one, so the index steps
                    // back to avoid skipping the next one.
                    i--;
                }
            }
        }

        public void GenerateQuest(string groupTag)
        {
            DeliveryQuestGroup deliveryQuestGroup = GetDeliveryQuestGroup(groupTag);

            if (deliveryQuestGroup is null)
            {
                return;
            }

            GenerateQuest(deliveryQuestGroup);
        }

        public void GenerateQuest(DeliveryQuestGroup deliveryQuestGroup)
        {
            // 등록된 물약 납품 퀘스트를 기반으로 퀘스트를 생성
            IReadOnlyCollection<PotionDeliveryQuest> availableQuests = deliveryQuestGroup.AvailableQuests;

            // i counts only the quests actually created, so the indices passed to Generate stay
            // consecutive (0, 1, 2…) even when some entries return null.
            int i = 0;
            foreach (PotionDeliveryQuest deliveryQuest in availableQuests)
            {
                // The pool is re-filtered on each pass to the PotionDeliveryData entries whose
                // owner mask contains this giver's ID.
                PixelCrushers.QuestMachine.Quest quest = deliveryQuest.Generate(_questGiver.id.value, deliveryQuestGroup.Tag, _deliveryDataPool.Where(x => x.IsContainsQuestGiver(_questGiver.id.value)).ToArray(), i);

                // 해당 납품에서 사용될 수 있는 퀘스트 목록이 하나도 없으면 null임. 1개라도 있으면 Quest를 반환함
                if (quest)
                {
                    _questGiver.AddQuest(quest);
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns false and leaves the quest in place when it is not a delivery quest; otherwise
        /// the quest object is destroyed and taken out of the giver's list.
        /// </summary>
        public bool DestroyQuest(PixelCrushers.QuestMachine.Quest quest)
        {
            if (!quest.IsPotionDeliveryQuest())
            {
                return false;
            }

            Destroy(quest);
            _questGiver.questList.Remove(quest);

            return true;
        }

        private void SetQuestStateWithinSameQuestGroup(string questGroupTag, QuestState questStateValue)
        {
            // Quests without a delivery container report an empty tag, so without this guard an
            // empty tag would match every such quest in the giver's list.
            if (string.IsNullOrEmpty(questGroupTag))
            {
                return;
            }

            foreach (PixelCrushers.QuestMachine.Quest quest in _questGiver.questList)
            {
                if (quest.GetPotionDeliveryQuestGroupTag().Equals(questGroupTag))
                {
                    quest.SetState(questStateValue, false);
                }
            }
        }

        public bool CanAcceptQuest(string groupTag)
        {
            DeliveryQuestGroup group = GetDeliveryQuestGroup(groupTag);

            if (group is null)
            {
                return false;
            }

            // A tag that matches no group returns false, and GetDeliveryQuestGroup logs a warning.
            int questCount = GetAcceptedQuestCount(groupTag);

            return questCount < group.MaxAcceptedQuestCount;
        }

        private int GetAcceptedQuestCount(string groupTag)
        {
            // Matches on both the giver ID and the group tag, so quests of the same tag from other
            // givers don't count against this giver's limit.
            int questCount = QuestMachine.GetQuestJournal("Player").questList.Count(quest => quest.questGiverID.value.Equals(_questGiver.id.value) && groupTag.Equals(quest.GetPotionDeliveryQuestGroupTag()));

            return questCount;
        }

        private bool HasProceduralQuest()
        {
            foreach (PixelCrushers.QuestMachine.Quest quest in _questGiver.questList)
            {
                if (quest.IsPotionDeliveryQuest())
                {
                    return true;
                }
            }

            return false;
        }

        private DeliveryQuestGroup GetDeliveryQuestGroup(string groupTag)
        {
            DeliveryQuestGroup group = _questGroups.Find(x => x.Tag.Equals(groupTag));

            if (group is null)
            {
                // Callers treat null as "no such group" and stop, so a misspelled tag only
                // produces this warning.
                Debug.LogWarning($"[{nameof(DeliveryQuestGenerator)}] '{groupTag}'는 잘못된 태그입니다!");
                return null;
            }

            return group;
        }

        public void RetrieveQuest(PixelCrushers.QuestMachine.Quest quest)
        {
            // Only an accepted (Active) quest can be retrieved; any other state returns without
            // changes.
            if (quest.GetState() != QuestState.Active)
            {
                return;
            }

            // 1. Active 상태였던 퀘스트를 초기 상태로 리셋
            // 2. Player의 journal에서 해당 퀘스트 삭제
            // 3. 퀘스트 제공자의 목록으로 넣어줌
            // 4. 해당 퀘스트 그룹의 모든 퀘스트를 WaitingToStart로 변경

            var journal = QuestMachine.GetQuestJournal("Player");

            // The steps run in this order: reset the quest, move it from the journal back to the
            // giver, and only then reopen the group. The last step switches every quest of that
            // tag in the giver's list to WaitingToStart, including the retrieved one and any that
            // OnMessage disabled.
            ResetQuest(quest);

            journal.questList.Remove(quest);
            _questGiver.AddQuest(quest);

            SetQuestStateWithinSameQuestGroup(quest.GetPotionDeliveryQuestGroupTag(), QuestState.WaitingToStart);

            // 퀘스트를 초기 상태로 리셋시킴
            void ResetQuest(PixelCrushers.QuestMachine.Quest quest)
            {
                quest.SetState(QuestState.WaitingToStart, true);

                foreach (var node in quest.nodeList)
                {
                    // Every node goes back to Inactive so that accepting the quest again starts
                    // its objectives from scratch.
                    node.SetState(QuestNodeState.Inactive, false);
                }
            }
        }
    }
}
