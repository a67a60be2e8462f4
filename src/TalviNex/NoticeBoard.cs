/*
 * Shows the notice board: on enable it drops quest posts whose conditions fail, sets the board
 * sprite from the post count, and keeps the sprite updated through the data manager's list-changed
 * event. Opening the UI passes a snapshot of the posts and the refresh flag, then clears the flag.
 */
using System;
using System.Linq;
using PixelCrushers.QuestMachine;
using TalviNex.Utilities.CoroutineEvent;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    public class NoticeBoard : MonoBehaviour
    {
        [SerializeField]
        private NoticeBoardSpriteController _spriteController;

        private NoticeBoardDataManager _dataManager;

        private void OnEnable()
        {
            // Relies on the data manager having been enabled first, so that Instance is already
            // set.
            _dataManager = NoticeBoardDataManager.Instance;

            _dataManager.CheckAllPostsAvailable();
            _spriteController.SetNoticeBoardSprite(_dataManager.PostsWithIndices.Count);

            _dataManager.OnPostListModified += _spriteController.SetNoticeBoardSprite;
        }

        private void OnDisable()
        {
            _dataManager.OnPostListModified -= _spriteController.SetNoticeBoardSprite;
        }

        public void OpenNoticeBoardUI()
        {
            _dataManager.CheckAllPostsAvailable();

            UIManager.GetRootUI("DefaultUI").Open("NoticeBoard", new NoticeBoardUIData(_dataManager.PostsWithIndices.ToArray(), _dataManager.PostListRefreshFlag, _dataManager.RemovePost));
        
            if (_dataManager.PostListRefreshFlag)
            {
                _dataManager.PostListRefreshFlag = false;
            }
        }
    }
}
