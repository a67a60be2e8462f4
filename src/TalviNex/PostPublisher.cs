using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace TalviNex
{
    public class PostPublisher : MonoBehaviour
    {
        [SerializeField] private PostSlot[] _slots;
        [SerializeField] private Sprite[] _postSprites;
        [FormerlySerializedAs("_presenter")] [SerializeField] private PostInfoView _view;

        public void PublishPosts(NoticeBoardUIData data)
        {
            // Clearing the view and detaching every slot first means posts from an earlier publish
            // never remain on the board.
            _view.Reset();

            foreach (PostSlot slot in _slots)
            {
                slot.Detach();
            }

            // Places posts from NoticeBoardUIData into the board's fixed slots. Each post goes to
            // the slot at its own index, together with a randomly chosen post sprite and the
            // shared accept-quest callback.
            if (data.PostsWithIndices != null && data.PostsWithIndices.Length > _slots.Length)
            {
                Debug.LogWarning("[마을 게시판] 게시 가능한 게시물의 수가 슬롯의 수 보다 많아 전부 표시되지 않습니다.");
            }

            if (data.PostsWithIndices == null || data.PostsWithIndices.Length == 0) return;

            foreach (PostWithIndex postWithIndex in data.PostsWithIndices)
            {
                // Out-of-range indices are skipped; for example, with 4 slots an index of 4 or -1
                // is dropped.
                if (postWithIndex.Index < 0 || postWithIndex.Index >= _slots.Length) continue;

                PostSlot slot = _slots[postWithIndex.Index];
                // The integer overload of Random.Range excludes the upper bound, so any sprite
                // from index 0 to Length-1 can be picked.
                slot.Attach(postWithIndex.Post, _postSprites[Random.Range(0, _postSprites.Length)], data.OnAcceptQuestCallback);
            }
        }

        public void UpdateInfoPanel(PostSlot slot)
        {
            _view.UpdateInfo(slot.Post);
        }
    }
}
