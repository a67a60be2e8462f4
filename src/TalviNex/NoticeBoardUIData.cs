/*
 * Carries the post snapshot, the refresh flag and a post-ID callback into the notice board UI.
 */
using System;

namespace TalviNex
{
    public class NoticeBoardUIData : IUIData
    {
        public PostWithIndex[] PostsWithIndices;
        /// <summary>
        /// NoticeBoard passes the data manager's RemovePost here.
        /// </summary>
        public Action<string> OnAcceptQuestCallback;
        public bool RefreshFlag;

        public NoticeBoardUIData(PostWithIndex[] postsWithIndices, bool refreshFlag, Action<string> onAcceptQuestCallback)
        {
            PostsWithIndices = postsWithIndices;
            OnAcceptQuestCallback = onAcceptQuestCallback;
            RefreshFlag = refreshFlag;
        }
    }

    public struct PostWithIndex
    {
        public Post Post;
        /// <summary>
        /// The board slot, drawn from 0 to 5 by GetNewPosts.
        /// </summary>
        public int Index;
    }
}
