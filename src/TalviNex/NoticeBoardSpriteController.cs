/*
 * Picks the board sprite from the number of posts, with an overload that takes the list raised by
 * the data manager's change event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public class NoticeBoardSpriteController : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _noticeBoardSpriteRenderer;
        [SerializeField]
        private Sprite[] _spritesByPostCounts;

        public void SetNoticeBoardSprite(List<PostWithIndex> postList)
        {
            if (postList != null)
            {
                SetNoticeBoardSprite(postList.Count);
            }
        }

        public void SetNoticeBoardSprite(int postCount)
        {
            // 0 posts uses the first sprite, 1 to 3 posts use the second, and anything else (such
            // as 5) uses the third.
            _noticeBoardSpriteRenderer.sprite = postCount == 0 ? _spritesByPostCounts[0]
                : postCount >= 1 && postCount <= 3 ? _spritesByPostCounts[1]
                : _spritesByPostCounts[2];
        }
    }
}
