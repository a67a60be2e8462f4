/*
 * Defines a post asset whose Type picks which inspector fields show: a localized title for normal
 * posts, or a quest for quest posts.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using PixelCrushers.QuestMachine;

namespace TalviNex {
    [CreateAssetMenu(fileName = "DefaultPost", menuName = "TalviNex/Post")]
    public class Post : ScriptableObject {
        public enum PostType {
            Normal,
            Quest,
        }

        [ReadOnly]
        public string ID;
        public bool IsPreferential;

        public PostType Type;

        [ShowIf("Type", PostType.Normal)]
        public LocalizedString Title;
        public string Author;
        public LocalizedString Content;

        /// <summary>
        /// Only quest posts use this; PostManager treats a quest post without a quest as never
        /// publishable.
        /// </summary>
        [BoxGroup("Quest"), ShowIf("Type", PostType.Quest)]
        public PixelCrushers.QuestMachine.Quest Quest;
    }    
}
