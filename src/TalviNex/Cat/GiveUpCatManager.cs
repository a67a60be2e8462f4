/*
 * Tracks how unhappy the adopted cat is and turns that score into one of four states that drive an
 * unhappy-signal display. Each time sleep begins fading out, the score is adjusted from the
 * friendship action allowances left for the day, clamped at zero, and mapped to a state through
 * three rising thresholds. Listeners on OnShowCatStateSignal get the state plus whether it counts
 * as already seen. CheckCatStateSignal marks it seen and records, per level, that its emoticon was
 * shown. Scene loads reset everything to zero, and GiveUpCatDataSaver can overwrite the counters
 * through OnLoadData.
 */
using System;
using GameplayIngredients;
using TalviNex.Friendship;
using UnityEngine;

namespace TalviNex.Cat
{
    [ManagerDefaultPrefab("GiveUpCatManager")]
    public class GiveUpCatManager : Manager
    {
        private const string INTERACT_A_WITH_CAT_ACTION_ID = "Interaction_Low_A";
        private const string INTERACT_B_WITH_CAT_ACTION_ID = "Interaction_Low_B";
        private const string PLAYING_AT_TOY_CAT_ACTION_ID = "PlayingAtToy";

        // Missing Action이 하나도 없을 시 불만 점수가 DecreaseUnhappyPointAtDoAllAction만큼 감소하고
        [SerializeField]
        private int _decreaseUnhappyPointAtDoAllAction = 50;
        // Complete Missing Action이 하나라도 존재할 시 불만 점수가 UnhappyPointPerMissingAction만큼 증가하고
        [SerializeField]
        private int _unhappyPointPerMissingAction = 40;
        // 연속으로 Complete Missing Action이 존재할 시 현재 연속일수 x UnhappyPointPerNoActionDate만큼 불만 점수 증가 
        [SerializeField]
        private int _unhappyPointPerNoActionDate = 10;

        /// <summary>
        /// UpdateAdoptedCatState checks these thresholds from the highest down. With the defaults,
        /// 1700-1999 is the first signal, 2000-2299 the second, and 2300 or more suggests giving
        /// up.
        /// </summary>
        [SerializeField]
        private int _firstUnhappySignalPoint = 1700;
        [SerializeField]
        private int _secondUnhappySignalPoint = 2000;
        [SerializeField]
        private int _suggetGiveUpPoint = 2300;

        /// <summary>
        /// Never below zero after UpdateUnhappyPoint's clamp.
        /// </summary>
        [field:SerializeField] public int CurrentUnhappyPoint { get; private set; } = 0;
        public enum AdoptedCatState
        {
            Happy,
            FirstUnhappySignal,
            SecondUnhappySignal,
            SuggestGiveUp
        }
        
        public AdoptedCatState CurrentState { get; private set; } = AdoptedCatState.Happy;
        /// <summary>
        /// Counts consecutive sleeps on which both missing-action checks were true; it grows the
        /// penalty in case 2 and is cleared by cases 0 and 1.
        /// </summary>
        public int NoActionDateStackCount { get; private set; } = 0;
        public bool IsSignalChecked { get; private set; }
        [field:SerializeField] public bool Level1EmoticonShowed { get; private set; } = false;
        [field:SerializeField] public bool Level2EmoticonShowed { get; private set; } = false;
        /// <summary>
        /// Only the two signal states can report their emoticon as shown. Happy and SuggestGiveUp
        /// give false, and an undefined enum value throws.
        /// </summary>
        public bool IsEmoticonShowed
        {
            get
            {
                return CurrentState switch
                {
                    AdoptedCatState.Happy => false,
                    AdoptedCatState.FirstUnhappySignal => Level1EmoticonShowed,
                    AdoptedCatState.SecondUnhappySignal => Level2EmoticonShowed,
                    AdoptedCatState.SuggestGiveUp => false,
                    _ => throw new ArgumentOutOfRangeException()
                };
            }
        }
        public event Action<AdoptedCatState, bool> OnShowCatStateSignal;
        private string _adoptedCatID => CatDataManager.AdoptedCatID;

        private void OnEnable()
        {
            GameLoader.OnAfterSceneLoading += InitializeOnLoad;
        }

        private void OnDisable()
        {
            GameLoader.OnAfterSceneLoading -= InitializeOnLoad;
        }

        public void InitializeOnLoad()
        {
            // Runs on every scene load: removing first keeps one handler.
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut -= UpdateUnhappyPointWhileSleep;
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut += UpdateUnhappyPointWhileSleep;
            // Resets the score and flags to zero, so the state update below lands on Happy as long
            // as the first threshold is above zero.
            CurrentUnhappyPoint = 0;
            NoActionDateStackCount = 0;
            IsSignalChecked = false;
            Level1EmoticonShowed = false;
            Level2EmoticonShowed = false;
            UpdateAdoptedCatState();
            ShowCatStateSignal();
        }

        internal void OnLoadData(GiveUpCatDataSaver.GiveUpSaveData saveData)
        {
            CurrentUnhappyPoint = saveData.CurrentUnhappyPoint;
            NoActionDateStackCount = saveData.NoActionDateStackCount;
            IsSignalChecked = saveData.IsSignalChecked;
            Level1EmoticonShowed = saveData.Level1EmoticonShowed;
            Level2EmoticonShowed = saveData.Level2EmoticonShowed;
            // The state is derived from the loaded score before notifying, so listeners see the
            // restored level.
            UpdateAdoptedCatState();
            ShowCatStateSignal();
        }

        /// <summary>
        /// Unlike InitializeOnLoad, this sets the state directly, leaves IsSignalChecked as it is
        /// and raises no event.
        /// </summary>
        public void Initialize()
        {
            CurrentUnhappyPoint = 0;
            NoActionDateStackCount = 0;
            CurrentState = AdoptedCatState.Happy;
            Level1EmoticonShowed = false;
            Level2EmoticonShowed = false;
        }
        
        private System.Collections.IEnumerator UpdateUnhappyPointWhileSleep()
        {
            if (!CatDataManager.HasAdoptedCat)
                yield break;
            // Cleared each night, so the next signal is reported as unchecked unless that level's
            // emoticon was already shown.
            IsSignalChecked = false;
            UpdateUnhappyPoint();
        }

        private void UpdateUnhappyPoint()
        {
            // 친밀도 미션에 대해 불만 점수 갱신
            int missingActionPointIncreasementFlag = 0;
            var level1 = FriendshipHandler.GetFriendshipActionAllowance(_adoptedCatID,
                INTERACT_A_WITH_CAT_ACTION_ID);
            var level2 = FriendshipHandler.GetFriendshipActionAllowance(_adoptedCatID,
                INTERACT_B_WITH_CAT_ACTION_ID);
            var toyPlay = FriendshipHandler.GetFriendshipActionAllowance(_adoptedCatID,
                PLAYING_AT_TOY_CAT_ACTION_ID);
            // Each missing check adds one to the flag. Both interaction allowances still above
            // zero counts as one, and a toy-play allowance above zero counts as another, giving 0,
            // 1 or 2.
            if (level1 > 0 && level2 > 0)
            {
                missingActionPointIncreasementFlag++;
            }

            if (toyPlay > 0)
            {
                missingActionPointIncreasementFlag++;
            }
            
            int differentUnhappyPoint = 0;
            // 미션을 완벽히 수행하였다면
            switch (missingActionPointIncreasementFlag)
            {
                case 0:
                    differentUnhappyPoint -= _decreaseUnhappyPointAtDoAllAction;
                    NoActionDateStackCount = 0;
                    break;
                case 1:
                    differentUnhappyPoint += _unhappyPointPerMissingAction;
                    NoActionDateStackCount = 0;
                    break;
                case 2:
                    // The penalty grows with the streak. With the defaults it is 2 x (40 + 10 x 0)
                    // = 80 on the first such night, then 100, then 120, as the count rises after
                    // each use.
                    differentUnhappyPoint += missingActionPointIncreasementFlag *
                                             (_unhappyPointPerMissingAction + _unhappyPointPerNoActionDate * NoActionDateStackCount);
                    NoActionDateStackCount++;
                    break;
            }
            
            CurrentUnhappyPoint += differentUnhappyPoint;
            // Only the lower bound matters here: a negative total from case 0 becomes zero, e.g.
            // 30 - 50 = -20 clamps to 0.
            CurrentUnhappyPoint = Mathf.Clamp(CurrentUnhappyPoint, 0, Int32.MaxValue);
            Debug.Log($"[{nameof(GiveUpCatManager)}] 고양이의 파양 점수가 {differentUnhappyPoint} 점 변경되어 {CurrentUnhappyPoint} 점이 되었습니다.\n" +
                      $"파양까지 {_suggetGiveUpPoint - CurrentUnhappyPoint} 점 남았습니다.");
            UpdateAdoptedCatState();
        }
        
        // 현재 고양이 상태 갱신
        private void UpdateAdoptedCatState()
        {
            // Tested from the highest threshold down, so each score maps to exactly one state.
            if (CurrentUnhappyPoint >= _suggetGiveUpPoint)
            {
                CurrentState = AdoptedCatState.SuggestGiveUp;
                return;
            }
            
            if (CurrentUnhappyPoint >= _secondUnhappySignalPoint)
            {
                CurrentState = AdoptedCatState.SecondUnhappySignal;
                return;
            }

            if (CurrentUnhappyPoint >= _firstUnhappySignalPoint)
            {
                // 2단계에서 1단계로 내려 갈 때 이펙트가 다시 출력되도록 초기화
                if (CurrentState == AdoptedCatState.SecondUnhappySignal)
                {
                    Level2EmoticonShowed = false;
                }
                
                CurrentState = AdoptedCatState.FirstUnhappySignal;
                return;
            }
            
            // 불만 점수가 1단계 미만으로 내려 갈 때 이펙트가 다시 출력되도록 초기화
            if (CurrentState == AdoptedCatState.FirstUnhappySignal)
            {
                Level1EmoticonShowed = false;
            }

            CurrentState = AdoptedCatState.Happy;
        }

        public void ShowCatStateSignal()
        {
            // The flag sent is true when the player has checked the signal since the last sleep,
            // or when this level's emoticon was already shown.
            OnShowCatStateSignal?.Invoke(CurrentState, IsSignalChecked || IsEmoticonShowed);
        }

        public void CheckCatStateSignal()
        {
            // Happy and SuggestGiveUp set no emoticon flag, so for them only IsSignalChecked makes
            // the event's flag true.
            IsSignalChecked = true;
            switch (CurrentState)
            {
                case AdoptedCatState.Happy:
                case AdoptedCatState.SuggestGiveUp:
                    break;
                case AdoptedCatState.FirstUnhappySignal:
                    Level1EmoticonShowed = true;
                    break;
                case AdoptedCatState.SecondUnhappySignal:
                    Level2EmoticonShowed = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            OnShowCatStateSignal?.Invoke(CurrentState, IsSignalChecked || IsEmoticonShowed);
        }
    }
}
