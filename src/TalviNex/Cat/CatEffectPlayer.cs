/*
 * Plays friendship emoticons and level-up effects on a cat through EffectManager. Level-up effects
 * go under a separate emoticon anchor, and friendship effects go under the cat's own transform.
 * Effects can be cleared after a timed delay, through the public clear methods, or automatically
 * when the component is disabled.
 */
using UnityEngine;

namespace TalviNex.Cat
{
    public class CatEffectPlayer : MonoBehaviour
    {
        [SerializeField] private GameObject _maxLevelFriendshipEmoticon = null!;
        [SerializeField] private GameObject[] _catFriendshipEmoticon = null!;
        [SerializeField] private GameObject _catLevelUpEffect = null!;
        [SerializeField] private Transform _effectEmoticonTransform = null!;

        private void OnDisable()
        {
            ClearEffects();
        }

        public void PlayFriendshipEffect(int level, bool isMaxLevel, float time = 0f)
        {
            // Levels 1 to 3 map to array slots 0 to 2. Any other level gives null, and that null
            // is passed on when the cat is not at max level.
            GameObject catEmoticon = level switch
            {
                1 => _catFriendshipEmoticon[0],
                2 => _catFriendshipEmoticon[1],
                3 => _catFriendshipEmoticon[2],
                _ => null,
            };

            if (isMaxLevel)
            {
                EffectManager.PlayEffect(_maxLevelFriendshipEmoticon, transform, transform.position);
            }
            else
            {
                EffectManager.PlayEffect(catEmoticon, transform, transform.position);
            }

            // A time of zero leaves the effect until something clears it. Otherwise ClearEffects
            // runs after that many seconds; for example, Utility passes 3.
            if (time != 0f)
            {
                Invoke(nameof(ClearEffects), time);
            }
        }

        public void PlayLevelUpEffect()
        {
            // The anchor is cleared first, so a new level-up effect never stacks on an old one.
            // The effect is parented to the anchor but placed at the cat's position.
            EffectManager.ClearAllEffectsInTransform(_effectEmoticonTransform);

            EffectManager.PlayEffect(_catLevelUpEffect, _effectEmoticonTransform, transform.position);
        }

        public void ClearLevelUpEffects()
        {
            EffectManager.ClearAllEffectsInTransform(_effectEmoticonTransform);
        }

        public void ClearEffects()
        {
            EffectManager.ClearAllEffectsInTransform(transform);
        }
    }
}
