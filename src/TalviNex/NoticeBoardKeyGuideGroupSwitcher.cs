/*
 * Keeps exactly one of three key guide groups visible on the notice board. Awake gathers the three
 * serialized groups into an array. Show then walks that array, showing the target group and hiding
 * every other group.
 */
using UnityEngine;

namespace TalviNex
{
    public class NoticeBoardKeyGuideGroupSwitcher : MonoBehaviour
    {
        [SerializeField] private KeyGuideGroup _questKeyGuideGroup;
        [SerializeField] private KeyGuideGroup _normalKeyGuideGroup;
        [SerializeField] private KeyGuideGroup _acceptQuestKeyGuideGroup;

        private KeyGuideGroup[] _keyGuideGroups;

        private void Awake()
        {
            _keyGuideGroups = new KeyGuideGroup[]
            {
                _questKeyGuideGroup, _normalKeyGuideGroup, _acceptQuestKeyGuideGroup
            };
        }

        public void ActivateKeyGuideGroupByPostType(PostSlot slot)
        {
            // An empty slot (null Post) falls back to the normal guide, like a normal post. Any
            // other post type, such as Quest, gets the quest guide.
            if (slot.Post == null || slot.Post.Type == Post.PostType.Normal)
            {
                Show(_normalKeyGuideGroup);
                return;
            }

            Show(_questKeyGuideGroup);
        }

        public void ActivateAcceptQuestKeyGuideGroup()
        {
            Show(_acceptQuestKeyGuideGroup);
        }

        private void Show(KeyGuideGroup targetGroup)
        {
            // Relies on Awake having built the array first.
            foreach (var g in _keyGuideGroups)
            {
                if (g == targetGroup)
                    g.Show();
                else
                    g.Hide();
            }
        }
    }
}
