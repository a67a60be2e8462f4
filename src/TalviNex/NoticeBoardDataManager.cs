/*
 * Holds the shared list of notice board posts and the board level that caps how many posts are
 * drawn. Posts come from save data, or are generated fresh each time the sleep fade-in begins, and
 * each post is placed in a random distinct board slot. Quest posts whose conditions no longer hold
 * are pruned on demand. Each change to the list raises OnPostListModified, and a refresh flag
 * tells the next opened UI that the list is new.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TalviNex.Utilities.CoroutineEvent;
using TalviNex.Utility;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TalviNex
{
    public class NoticeBoardDataManager : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Element0부터 시작해서 레벨 0부터 1씩 올라감")]
        private int[] _maxPostCountByLevel;

        private List<PostWithIndex> _postWithIndices;
        /// <summary>
        /// Set when a list is loaded or generated, and cleared by NoticeBoard after the UI is
        /// opened with it.
        /// </summary>
        private bool _postListRefreshFlag;

        public static NoticeBoardDataManager Instance { get; set; }
        public List<PostWithIndex> PostsWithIndices 
        { 
            get
            {
                if (_postWithIndices == null)
                {
                    _postWithIndices = new List<PostWithIndex>();
                }
                
                return _postWithIndices; 
            } 
            private set
            {
                _postWithIndices = value;
            }
        }
        public int Level { get; set; }
        /// <summary>
        /// Level is clamped into the array's range, so with three entries Level 7 reads index 2 and
        /// Level -1 reads index 0.
        /// </summary>
        public int MaxPostCount => _maxPostCountByLevel[Mathf.Clamp(Level, 0, _maxPostCountByLevel.Length - 1)];
        public bool PostListRefreshFlag { 
            get 
            {
                return _postListRefreshFlag;
            } 
            internal set
            {
                _postListRefreshFlag = value;
            }
        }

        public event Action<List<PostWithIndex>> OnPostListModified;

        private void OnEnable()
        {
            // The first enabled instance wins, and a later one leaves Instance unchanged.
            if (!Instance)
            {
                Instance = this;
            }

            SleepCoroutineEvent.Coroutine_OnBeginFadeIn += GetNewPostsWhileSleep;
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }

            SleepCoroutineEvent.Coroutine_OnBeginFadeIn -= GetNewPostsWhileSleep;
        }
        
        public void ApplySaveData(PostWithIndex[] posts, int level)
        {
            if (posts == null)
            {
                // This runs before Level is assigned, so the generated count uses the previous
                // Level's cap.
                GetNewPosts();
            }
            else
            {
                _postWithIndices = posts.ToList();
            }
            Level = level;

            _postListRefreshFlag = true;
        }

        public bool CheckQuestIsPosted(string questID)
        {
            return _postWithIndices.Exists(post => { return post.Post.Type == Post.PostType.Quest && post.Post.Quest.id.value.Equals(questID); });
        }

        public void GetNewPosts()
        {
            Post[] posts = PostManager.GetPublishablePostsWithIndex(MaxPostCount);
            _postWithIndices = new List<PostWithIndex>();
            
            // There are six slots, 0 to 5, and each drawn slot is removed so that no two posts
            // share one.
            List<int> boardPosition = Enumerable.Range(0, 6).ToList();
            for (int i = 0; i < posts.Length; i++)
            {
                PostWithIndex newPost;
                newPost.Post = posts[i];
                int index = boardPosition[Random.Range(0, boardPosition.Count)];
                newPost.Index = index;
                _postWithIndices.Add(newPost);
                boardPosition.Remove(index);
            }

            _postListRefreshFlag = true;
            OnPostListModified?.Invoke(_postWithIndices);
        }

        /// <summary>
        /// Wrapped as a coroutine to fit the sleep event, and it finishes in one step.
        /// </summary>
        private IEnumerator GetNewPostsWhileSleep()
        {
            GetNewPosts();
            yield break;
        }

        public void RemovePost(string postID)
        {
            // Raises the event even when no post matched the ID.
            _postWithIndices.Remove(_postWithIndices.Find(x => x.Post.ID == postID));
            OnPostListModified?.Invoke(_postWithIndices);
        }
        
        public void CheckAllPostsAvailable()
        {
            bool isSomeoneDeleted = false;
            for (int i = 0; i < _postWithIndices.Count; i++)
            {
                if (_postWithIndices[i].Post.Type == Post.PostType.Quest
                && !_postWithIndices[i].Post.Quest.CheckLuaConditionSet())
                {
                    // Stepping i back rechecks the element that shifted into the removed position.
                    _postWithIndices.RemoveAt(i--);
                    isSomeoneDeleted = true;
                }
            }

            // The event fires only when at least one post was removed.
            if (isSomeoneDeleted)
            {
                OnPostListModified?.Invoke(_postWithIndices);
            }
        }

        public void LevelUp()
        {
            Level++;
        }

        public void LevelDown()
        {
            Level--;
        }
    }
}
