/*
 * Loads every Post asset under the Resources path "Post" before the first scene loads and sorts
 * them into normal and quest lists. It then picks random posts for display. Quest posts count only
 * while their quest instance passes its Lua conditions and is active or waiting to start.
 * Preferential posts are taken first.
 */
using UnityEngine;
using System.Collections.Generic;
using PixelCrushers.QuestMachine;
using System.Diagnostics;
using System.Linq;
using TalviNex.Utility;
using Debug = UnityEngine.Debug;

namespace TalviNex {
    public static class PostManager
    {
        static List<Post> _normalPosts;
        static List<Post> _questPosts;

        public static List<Post> NormalPosts => _normalPosts;
        /// <summary>
        /// Rebuilt on each read from live quest state, so two reads can differ as quests progress.
        /// </summary>
        public static List<Post> PublishableQuestPosts => _questPosts.FindAll(x => x.Quest != null && QuestMachine.GetQuestInstance(x.Quest.id).CheckLuaConditionSet() && (QuestMachine.GetQuestInstance(x.Quest.id).GetState() == QuestState.Active || QuestMachine.GetQuestInstance(x.Quest.id).GetState() == QuestState.WaitingToStart));

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Initialize()
        {
            var stopwatch = Stopwatch.StartNew();
            _normalPosts = new List<Post>();
            _questPosts = new List<Post>();

            var posts = Resources.LoadAll<Post>("Post");
            if (posts is null)
            {
                Debug.LogWarning("[게시물 관리] 게시물 에셋이 존재하지 않습니다.");
            }
            else
            {
                foreach (var post in posts)
                {
                    // Each post goes into exactly one list by its Type; the default branch reports
                    // enum values beyond the two declared.
                    switch (post.Type)
                    {
                        case Post.PostType.Normal:
                            _normalPosts.Add(post);
                            break;
                        case Post.PostType.Quest:
                            _questPosts.Add(post);
                            break;
                        default:
                            Debug.LogError($"[게시물 관리] 해당 타입({post.Type})의 게시물을 보관할 리스트가 없습니다.");
                            break;
                    }
                }
            }

            stopwatch.Stop();

            Debug.Log($"[{nameof(PostManager)}] 초기화 완료 ({stopwatch.ElapsedMilliseconds}ms)");
        }

        public static Post[] GetPublishablePostsWithIndex(int max)
        {
            var result = new List<Post>();
            // Copied into a new list because normal posts are appended to it below.
            var publishablePosts = new List<Post>(PublishableQuestPosts);

            if (publishablePosts.Count < 1)
            {
                Debug.Log("[게시물 관리] 게시 가능한 퀘스트가 존재하지 않습니다.");
            }
            publishablePosts.AddRange(_normalPosts);

            var preferentialPost = publishablePosts.FindAll(x => x.IsPreferential);
            void AddPostsToResult(List<Post> postList)
            {
                while (result.Count < max)
                {
                    if (postList.Count < 1)
                    {
                        break;
                    }

                    // The int overload of Random.Range excludes the upper bound, so the index
                    // stays valid; removing the pick prevents duplicates.
                    var index = Random.Range(0, postList.Count);
                    result.Add(postList[index]);
                    postList.RemoveAt(index);
                }
            }

            var nonPreferentialPosts = publishablePosts.Except(preferentialPost).ToList();
            // With max 5 and 2 preferential posts, both are kept and 3 random others fill the
            // rest; with 7 preferential posts, a random 5 of them are returned.
            if (preferentialPost.Count <= max)
            {
                result.AddRange(preferentialPost);

                AddPostsToResult(nonPreferentialPosts);
            }
            else
            {
                AddPostsToResult(preferentialPost);
            }

            return result.ToArray();
        }
    }
}
