/*
 * Cat behaviour component that turns lists of nearby objects into events for its subscribers and
 * applies the friendship and feeding results. An outside caller passes detected objects to
 * RecognizeObject, which sorts them into player, food and ignored, then raises a player or food
 * event depending on friendship level and hunger. Eating is coordinated across every cat through a
 * static claim list and a static event: InvokeEatFoodEvent claims a food, other cats aiming at it
 * raise StopEatingEvent, and EatItem later consumes one unit and grants friendship. CatDataAsset
 * must be assigned before Start or OnCreated, because every ID-based lookup goes through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Creature;
using TalviNex.Friendship;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Serialization;
using NaughtyAttributes;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using TalviNex.Cat.Audio;
using Debug = UnityEngine.Debug;

namespace TalviNex.Cat
{
    public class CatController : MonoBehaviour
    {
        #region Data
        [field: SerializeField] public FSMOwner CatFSMOwner { get; private set; }
        [SerializeField] CatDataAsset _catDataAsset;
        [SerializeField] CatActionDataAsset.CatAction _currentCatAction;
        public CatDataAsset CatDataAsset { get { return _catDataAsset; } set { _catDataAsset = value; } }
        /// <summary>
        /// The setter moves the outgoing value into PreviousCatAction before replacing it, so
        /// assigning the same action twice leaves both properties equal.
        /// </summary>
        public CatActionDataAsset.CatAction CurrentCatAction { get { return _currentCatAction; } set { PreviousCatAction = _currentCatAction; _currentCatAction = value; } }
        public CatActionDataAsset.CatAction PreviousCatAction { get; private set; }
        public string CatID => CatDataAsset.ID;
        public int CurrentFriendshipLevel => FriendshipHandler.GetFriendshipLevel(CatID);

        [FormerlySerializedAs("_isUnlockedCatInteractionWithPlayerGlobalVariableID")]
        [AllowNesting][SerializeField][Label("고양이 기능 해금 글로벌 변수")]
        [GlobalVariableSelector(GlobalVariableData.Type.Boolean, true, false, "")]
        int _isUnlockedInteractionWithPlayerGlobalVariableID;
        public bool IsInteractionWithPlayerUnlocked => GlobalVariable.Get<bool>(_isUnlockedInteractionWithPlayerGlobalVariableID);

        [AllowNesting][SerializeField][Label("플레이어 인지 거리")] float _playerRecognizeDistance;

        [AllowNesting][SerializeField][Label("먹이 인지 거리")] float _foodRecognizeDistance;

        public event Action<GameObject> OnPlayerRecignized_LowFriendShip;
        public event Action<GameObject> OnPlayerRecognized_HighFriendShip;

        public event Action<GameObject> OnFoodRecognized_Satiety;
        public event Action<GameObject> OnFoodRecognized_Hungry;

        public event Action OnPlayerInteract;
        public event Action OnCatSpawnedByBowl;
        public event Action StopEatingEvent;

        /// <summary>
        /// These two caches are replaced wholesale on each CleanRecognizedObjectData pass, so an
        /// object that leaves the detected list also leaves both caches.
        /// </summary>
        [ReadOnly][SerializeField] List<GameObject> _ignoredObjects = new List<GameObject>();
        [ReadOnly][SerializeField] List<GameObject> _recognizedCatFoodGameObjects = new List<GameObject>();
        [ReadOnly][SerializeField] List<GameObject> _recognizedNPCs = new List<GameObject>();
        
        /// <summary>
        /// Level 3 or above always counts as high friendship, while level 2 counts only once
        /// CatData.IsMaxLevel is set, as in PlayEffectsIfPossible and CatFriendshipLevelUpAction.
        /// </summary>
        const int MAX_FRIENDSHIP_LEVEL = 2;
        const int MAX_UNLOCK_FRIENDSHIP_LEVEL = 3;
        const int LOW_FRIENDSHIP_LEVEL = 0;
        const int HIGH_FRIENDSHIP_LEVEL = 2;

        const string ACTION_INTERACTION_LOW = "Interaction_Low_B";
        const string ACTION_NAME_EAT_FOOD = "Eat_Food";
        const int ACTION_LEVEL_EAT_FOOD = 1;

        [AllowNesting][SerializeField][Label("고양이 Animator")]
        Animator _catAnimator;

        [AllowNesting][SerializeField][Label("호감도 효과")]
        CatEffectPlayer _catEffectPlayer;
        [AllowNesting][SerializeField][Label("높은 호감도 파티클")]
        GameObject _highFriendshipParticle;

        [SerializeField] EntityKindIdentifier _entityKindIdentifier;
        [SerializeField] RuntimeAnimatorController _runtimeAnimatorController;

        GiveUpCatManager _giveUpCatManager = null;
        /// <summary>
        /// True only for the adopted cat, when the give-up manager's state is not Happy and its
        /// signal has not been checked yet. Reading it also fetches and caches the manager lazily.
        /// </summary>
        public bool ShowUnhappySignal 
        {
            get 
            {
                if (CatID != CatDataManager.AdoptedCatID) { return false; }

                if (_giveUpCatManager == null) { _giveUpCatManager = Manager.Get<GiveUpCatManager>(); }
                return ((_giveUpCatManager.CurrentState != GiveUpCatManager.AdoptedCatState.Happy)
                    && (!_giveUpCatManager.IsSignalChecked));
            }

        }

        #endregion

        public CatAudioController CatAudioController => _catAudioController;
        [SerializeField] CatAudioController _catAudioController;
        public CatData CatData
        {
            get
            {
                return CatDataManager.GetCatData(CatID);
            }
        }

        PresentData _catPresentData;
        DropItem _detectedFood;
        GameObject _recognizedPlayer;

        bool _isEating;

        /// <summary>
        /// Static, so it is shared by every CatController. The list holds foods some cat has
        /// claimed and not yet finished.
        /// </summary>
        static event Action<GameObject> _eatFoodEvent; 
        static List<GameObject> _catEatingFoodList = new List<GameObject>();
        [SerializeField] UnityEngine.Localization.Components.LocalizeStringEvent _tooltipLocalizeStringEvent;
        [SerializeField] LocalizedString _normalInteractionString;
        [SerializeField] LocalizedString _specialInteractionString;
        private void Start()
        {
            // Subscribes to the static event. OnDestroy removes the handler so the shared event
            // does not keep calling a destroyed cat.
            _eatFoodEvent += CheckIsEatable;
            _catPresentData = ContentDatabaseHandler.GetTable<CatPresentTableAsset>().GetPresentData(CatID);
            gameObject.name = CatData.ID;

            _catAudioController?.Initialize(CatID);

        }
        private void OnDestroy()
        {
            _eatFoodEvent -= CheckIsEatable;
        }

        private void OnEnable()
        {
            PlayEffectsIfPossible();
        }

        /// <summary>
        /// Spawn setup: uses the asset's override animator if it has one, otherwise the serialized
        /// default, then sets the object name and entity ID, raises OnCatSpawnedByBowl, and
        /// refreshes effects.
        /// </summary>
        public void OnCreated()
        {
            _catPresentData = ContentDatabaseHandler.GetTable<CatPresentTableAsset>().GetPresentData(CatID);
            if (_catDataAsset.AnimatorOverrideController != null)
            {
                _catAnimator.runtimeAnimatorController = _catDataAsset.AnimatorOverrideController;
            }
            else
            {
                _catAnimator.runtimeAnimatorController = _runtimeAnimatorController;
            }
            gameObject.name = _catDataAsset.ID;
            _entityKindIdentifier.SetID(CatID);

            PerformBowlSpawnAction();
            PlayEffectsIfPossible();
        }
        
        /// <summary>
        /// Example: level 3 turns the particle on; level 2 turns it on only with IsMaxLevel; level
        /// 1 turns it off. The level-up effect plays while points are full but the cat is not yet
        /// at max.
        /// </summary>
        private void PlayEffectsIfPossible()
        {
            var level = FriendshipHandler.GetFriendshipLevel(CatID);
            if (level >= MAX_UNLOCK_FRIENDSHIP_LEVEL || (level == MAX_FRIENDSHIP_LEVEL && IsMaxLevel))
            {
                _highFriendshipParticle.SetActive(true);
            }
            else
            {
                _highFriendshipParticle.SetActive(false);
            }

            if (FriendshipHandler.IsFriendshipPointFull(CatID) && (!IsMaxLevel))
            {
                _catEffectPlayer.PlayLevelUpEffect();
            }
            else
            {
                _catEffectPlayer.ClearLevelUpEffects();
            }

            // ShowUnhappySignal is evaluated first, and when it returns true it has already
            // fetched _giveUpCatManager, so the call here has a manager to use.
            if (ShowUnhappySignal) { _giveUpCatManager.ShowCatStateSignal(); }
        }

        public void SendFirstCatScheduleToFSM(FSM firstCatSchedule)
        {
            // The FSM is written to the blackboard before the event is sent, so the state reacting
            // to StartFirstCatSchedule can read it.
            CatFSMOwner.blackboard.SetVariableValue("FirstCatScheduleFSM", firstCatSchedule);
            CatFSMOwner.SendEvent("StartFirstCatSchedule");
        }

        public bool IsMaxLevel => CatData.IsMaxLevel;

        void PerformBowlSpawnAction()
        {
            OnCatSpawnedByBowl?.Invoke();
        }

        /// <summary>
        /// Gates run in order: an empty list, full points awaiting a level-up, or an unhappy signal
        /// all stop recognition. At level 0 a nearby player wins and nothing else is checked, even
        /// if interaction is locked. Otherwise nearby food takes priority over the player.
        /// </summary>
        public void RecognizeObject(List<GameObject> recognizedObjects)
        {
            if (recognizedObjects.Count <= 0) { return; }
            if (FriendshipHandler.IsFriendshipPointFull(CatID) && (!IsMaxLevel)) { return; }
            if (ShowUnhappySignal) { return; }
            if (_catPresentData == null) { _catPresentData = ContentDatabaseHandler.GetTable<CatPresentTableAsset>().GetPresentData(CatID); }

            CleanRecognizedObjectData(recognizedObjects);

            // The player counts only when strictly inside _playerRecognizeDistance, not merely
            // detected.
            var recognizedNPC = _recognizedPlayer != null ? Vector3.Distance(_recognizedPlayer.transform.position, transform.position) < _playerRecognizeDistance : false;

            if (recognizedNPC && (CurrentFriendshipLevel == LOW_FRIENDSHIP_LEVEL))
            {
                OnPlayerRecignized_LowFriendShip?.Invoke(_recognizedPlayer);
                return;
            }

            if (!IsInteractionWithPlayerUnlocked) { return; }

            bool isNPCRecongnized;
            if (_recognizedCatFoodGameObjects.Any())
            {
                var food = FindNearestFood(_recognizedCatFoodGameObjects);
                if(food == null) { return; }

                var dropItem = food.GetComponentInParent<DropItem>();
                if (dropItem == null) { return; }

                OnFoodRecognized(dropItem);
            }
            else
            {
                // With no food in view the cat is no longer treated as sated. The high-friendship
                // event also needs level 2 or more and a remaining allowance for the
                // Interaction_Low_B action.
                IsSatiety = false;
                isNPCRecongnized = FriendshipHandler.GetFriendshipActionAllowance(CatID, ACTION_INTERACTION_LOW) > 0;
                if (recognizedNPC && (CurrentFriendshipLevel >= HIGH_FRIENDSHIP_LEVEL) && isNPCRecongnized)
                {
                    OnPlayerRecognized_HighFriendShip?.Invoke(_recognizedPlayer);
                }
            }
        }

        /// <summary>
        /// Classification order: an object ignored last pass stays ignored, a Player-tagged object
        /// is the player, a known food stays food, and a DropItem whose item fails the present
        /// data's ItemFilter becomes food. Everything else is ignored. Only the last Player-tagged
        /// hit is kept, and RecognizeObject has loaded _catPresentData before this runs.
        /// </summary>
        private void CleanRecognizedObjectData(List<GameObject> recognizedObjects)
        {
            List<GameObject> ignoredObjects = new();
            List<GameObject> recognizedFoods = new List<GameObject>();
            GameObject player = null;

            foreach (var hit in recognizedObjects)
            {
                if (_ignoredObjects.Contains(hit))
                {
                    ignoredObjects.Add(hit);
                    continue;
                }

                if (hit.CompareTag("Player"))
                {
                    player = hit;
                    continue;
                }

                if (_recognizedCatFoodGameObjects.Contains(hit))
                {
                    recognizedFoods.Add(hit);
                    continue;
                }

                var dropItem = hit.GetComponentInParent<DropItem>();

                if (dropItem != null && !_catPresentData.ItemFilter.IsMatch(dropItem.Item))
                {
                    recognizedFoods.Add(hit);
                    continue;
                }

                ignoredObjects.Add(hit);
            }

            _recognizedPlayer = player;
            _ignoredObjects = ignoredObjects;
            _recognizedCatFoodGameObjects = recognizedFoods;
        }

        /// <summary>
        /// The search starts at _foodRecognizeDistance, so only food strictly closer qualifies.
        /// With a range of 5 and foods at 3 and 7, the one at 3 is returned. It returns null when
        /// none qualify, and destroyed entries compare equal to null in Unity and are skipped.
        /// </summary>
        private GameObject FindNearestFood(List<GameObject> recognizedCatFoodGameObjects)
        {
            GameObject nearestFoodObj = null;
            float nearestDistance = _foodRecognizeDistance;

            foreach (var food in recognizedCatFoodGameObjects)
            {
                if (food == null) { continue; }

                var distance = Vector3.Distance(transform.position, food.transform.position);
                if (nearestDistance > distance)
                {
                    nearestFoodObj = food;
                    nearestDistance = distance;
                }
            }
            return nearestFoodObj;
        }

        public bool IsSatiety {get; private set;}

        /// <summary>
        /// A hungry cat skips food another cat has claimed and remembers this one for EatItem. A
        /// full cat only sets IsSatiety and leaves _detectedFood as it was.
        /// </summary>
        private void OnFoodRecognized(DropItem food)
        {
            if (!CatData.IsFull)
            {
                if (_catEatingFoodList.Contains(food.gameObject)) { return; }
                OnFoodRecognized_Hungry?.Invoke(food.gameObject);
                _detectedFood = food;
            }
            else
            {
                IsSatiety = true;
            }
        }

        /// <summary>
        /// Does nothing without a detected food. A ranked present entry grants the rank-based eat
        /// reward, otherwise the generic Eat_Food action at level 1. The item is recorded as an
        /// unlocked preferred food either way.
        /// </summary>
        public void EatItem()
        {    
            if (_detectedFood == null) { return; }
            if (_catPresentData == null) { _catPresentData = ContentDatabaseHandler.GetTable<CatPresentTableAsset>().GetPresentData(CatID); }

            var presentDefinitionInfo = _catPresentData.PresentDefinitionInfos.Find(x => x.ItemDefinition.ID == _detectedFood.Item.ItemDefinitionID);
        
            if(presentDefinitionInfo != null)
            {
                Utility.PerformEatFoodAction(CatID, presentDefinitionInfo.PresentRank, _detectedFood.Item.ItemDefinition, _catEffectPlayer);
            }
            else
            {
                Utility.PerformCatFriendshipAction(CatID, ACTION_NAME_EAT_FOOD, ACTION_LEVEL_EAT_FOOD, _catEffectPlayer);
            }
            CatDataManager.AddUnlockedPreferFoodItemList(CatID, _detectedFood.Item.ItemDefinitionID);

            // A stack of 1 is destroyed; larger stacks lose one unit, so an amount of 3 becomes 2.
            var isDeleteItem = _detectedFood.Amount == 1;

            if (isDeleteItem)
            {
                Destroy(_detectedFood.gameObject);
            }
            else
            {
                _detectedFood.SetAmount(_detectedFood.Amount - 1);
            }

            // Releasing the claim lets other cats target this food again. Setting IsFull makes the
            // next OnFoodRecognized only set IsSatiety.
            _catEatingFoodList.Remove(_detectedFood.gameObject);
            CatData.IsFull = true;
            _detectedFood = null;
            _isEating = false;
        }

        /// <summary>
        /// The first claim wins and repeated claims are ignored. _isEating is set before the
        /// broadcast so this cat's own CheckIsEatable returns early, while other cats targeting the
        /// same object raise StopEatingEvent.
        /// </summary>
        public void InvokeEatFoodEvent(GameObject eatingFoodGameObject)
        {
            if (_catEatingFoodList.Contains(eatingFoodGameObject))
            {
                return;
            }

            _isEating = true;
            _catEatingFoodList.Add(eatingFoodGameObject);
            _eatFoodEvent?.Invoke(eatingFoodGameObject);
        }

        private void CheckIsEatable(GameObject eatingFoodGameObject)
        {
            // Unity's bool conversion treats a null or destroyed DropItem as false.
            if (!_detectedFood) { return; }
            if (_isEating) { return; }

            if (_detectedFood.gameObject == eatingFoodGameObject)
            {
                StopEatingEvent?.Invoke();
            }
        }

        public void InvokeInteractEvent()
        {
            OnPlayerInteract?.Invoke();
        }

        /// <summary>
        /// The version is appended to the prefix, so "B" gives Interaction_Low_B, the same name
        /// RecognizeObject checks. The action runs only while its allowance is above 0, using
        /// ACTION_LEVEL_EAT_FOOD (1) as its level.
        /// </summary>
        public void PerformInteractionAction(string interactionVersion)
        {
            var actionName = $"Interaction_Low_{interactionVersion}";
            var allowance = FriendshipHandler.GetFriendshipActionAllowance(CatID, actionName);
            if(allowance > 0)
            {
                Utility.PerformCatFriendshipAction(CatID, actionName, ACTION_LEVEL_EAT_FOOD, _catEffectPlayer);
            }
        }

        /// <summary>
        /// The first level-up also unlocks the cat's name and sends a notification. At level 2 or 3
        /// the stored level is not raised; IsMaxLevel is set and level+1 is reported.
        /// </summary>
        public void CatFriendshipLevelUpAction()
        {
            if (!CatData.IsNameUnlocked)
            {
                CatData.IsNameUnlocked = true;
                CatData.IsNameUnlockUpdated = true;
                string title = StaticVariable.UnlockNotificationSuperscript.GetLocalizedString();
                CatDataManager.Notify(CatData, title);
            }

            var level = FriendshipHandler.GetFriendshipLevel(CatID);

            if (level == MAX_FRIENDSHIP_LEVEL || level == MAX_UNLOCK_FRIENDSHIP_LEVEL)
            {
                CatData.IsMaxLevel = true;
                CatDataManager.OnFriendshipLevelUp(CatID, level + 1);
            }
            else
            {
                FriendshipHandler.FriendshipLevelUp(CatID);
                CatDataManager.OnFriendshipLevelUp(CatID, level + 1);
            }
            _catEffectPlayer.ClearLevelUpEffects();

            // level still holds the value read before any increment, so going from 1 to 2 leaves
            // the particle off, while at 2 IsMaxLevel has just been set and the particle turns on.
            if (level >= MAX_UNLOCK_FRIENDSHIP_LEVEL || (level == MAX_FRIENDSHIP_LEVEL && IsMaxLevel))
            {
                _highFriendshipParticle.SetActive(true);
            }
            else
            {
                _highFriendshipParticle.SetActive(false);
            }
        }
        /// <summary>
        /// Swaps the tooltip between the normal and the special interaction text.
        /// </summary>
        public void ChangeInteractionString(bool isNormalInteraction)
        {
            _tooltipLocalizeStringEvent.StringReference = isNormalInteraction ? _normalInteractionString : _specialInteractionString;
        }

    }
}
