/*
 * Saves and restores a notice board's posts and level under this component's unique ID. Save
 * splits the manager's post-and-index pairs into parallel arrays of post IDs and indices. Load
 * rejoins those arrays by position, matching IDs against Post assets from Resources, and passes
 * the result and level to the manager.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using TalviNex.Core;
using TalviNex.Save;

namespace TalviNex
{
    [RequireComponent(typeof(UniqueIDReference))]
    [RequireComponent(typeof(NoticeBoardDataManager))]
    public class NoticeBoardDataSaver : AbstractMonoSavable
    {
        /// <summary>
        /// Keeps references that were serialized under the old field name "_data".
        /// </summary>
        [FormerlySerializedAs("_data")]
        [SerializeField]
        private NoticeBoardDataManager _dataManager;

        public override IEnumerator Save()
        {
            // Both arrays come from the same sequence in the same order, so position i pairs an ID
            // with its index; Load depends on this.
            var ids = _dataManager.PostsWithIndices.Select(x => x.Post.ID).ToArray();
            var indices = _dataManager.PostsWithIndices.Select(x => x.Index).ToArray();
            var level = _dataManager.Level;
            var data = new NoticeBoardSaveData(ids, indices, level);
            SaveFunction.Save(UniqueIDManager.GetUniqueID(this), data, false, null);
            yield break;
        }

        public override IEnumerator Load()
        {
            // With nothing saved the manager draws a fresh list of posts; saved posts whose asset is
            // gone are dropped.
            if (!SaveFunction.Load(UniqueIDManager.GetUniqueID(this), out NoticeBoardSaveData data))
            {
                // Level is passed through unchanged.
                _dataManager.ApplySaveData(null, _dataManager.Level);
                yield break;
            }

            var posts = Resources.LoadAll<Post>("Post");
            // Each ID resolves to the first loaded Post with that ID.
            var saved = data.PostIds.Select((id, i) => new PostWithIndex { Post = posts.FirstOrDefault(x => x.ID == id), Index = data.Indices[i] })
                .Where(x => x.Post != null).ToArray();
            _dataManager.ApplySaveData(saved, data.Level);
        }
    }

    public struct NoticeBoardSaveData
    {
        public string[] PostIds;
        public int[] Indices;
        public int Level;

        public NoticeBoardSaveData(string[] postIds, int[] indices, int level)
        {
            PostIds = postIds;
            Indices = indices;
            Level = level;
        }
    }
}
