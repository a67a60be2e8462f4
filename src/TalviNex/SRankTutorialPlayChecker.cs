/*
 * Shows the first S-rank notification once a saved game finishes loading and fading, then flags
 * that entry for a tier-up stamp and sets it as the latest page. EncyclopediaTaskUI then queues
 * the stamp, and the stamp's completion starts the tutorial. The object destroys itself at Start
 * if the tutorial has already played.
 */
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    public class SRankTutorialPlayChecker : MonoBehaviour
    {
        private void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so the handler is attached only while
            // this object exists.
            Manager.Get<SavedGameLoader>().OnLoadingAndFadeOutFinished += OnCheck;
        }
    
        private void OnDestroy()
        {
            Manager.Get<SavedGameLoader>().OnLoadingAndFadeOutFinished -= OnCheck;
        }
    
        private void Start()
        {
            if (StaticVariable.AlreadyPlaySRankTutorial)
            {
                Destroy(gameObject);
            }
        }

        private void OnCheck()
        {
            if (!string.IsNullOrEmpty(StaticVariable.FirstSRankID) && !StaticVariable.AlreadyPlaySRankTutorial)
            {
                var creatureInfo = Encyclopedia.GetEncyclopediaInfo(StaticVariable.FirstSRankID);

                var name = Encyclopedia.GetLocalizedNotificationName(creatureInfo);
                var tier = StaticVariable.RankUpNotificationSuperscript.GetLocalizedString(creatureInfo.Container.GetTierCharacter(creatureInfo.Container.CurrentTier));
            
                NotificationCenter.Notify<INotificationArgument>(NotificationPath.LargeCenterMessage, Priority.High, new RankUpMessageFormat(creatureInfo.NotificationIcon, name, tier));

                Encyclopedia.GetData(StaticVariable.FirstSRankID).PlayTierUpAnimation = true;
                Encyclopedia.SetLatestPage(creatureInfo);
            }
        }
    }
}
