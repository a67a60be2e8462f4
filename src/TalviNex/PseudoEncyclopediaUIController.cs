/*
 * Wraps EncyclopediaUI with calls to open it, close it, and move to a page by category and index
 * or by page asset. Opening moves to the requested page only when that same call opened the UI; if
 * it is already open, the current page is left as it is.
 */
using UnityEngine;

namespace TalviNex
{
    public class PseudoEncyclopediaUIController : MonoBehaviour
    {
        [SerializeField] private EncyclopediaUI _ui;

        /// <summary>
        /// 도감 UI 오픈
        /// </summary>
        public void Open(int category, int pageIndex, bool playFlipAnimation = false, bool forceVisibleAllPages = false)
        {
            if (Open(forceVisibleAllPages))
            {
                SetPage(category, pageIndex, playFlipAnimation);
            }
        }

        /// <summary>
        /// 도감 UI 오픈
        /// </summary>
        public void Open(EncyclopediaInfo info, bool playFlipAnimation = false, bool forceVisibleAllPages = false)
        {
            if (Open(forceVisibleAllPages))
            {
                SetPage(info, playFlipAnimation);
            }
        }

        private bool Open(bool forceVisibleAllPages = false)
        {
            // Initialize runs on every call, whether or not the UI then opens.
            _ui.Initialize();

            // The UI data carries forceVisibleAllPages for the page views and passes false as its
            // first flag.
            if (!_ui.IsOpened)
            {
                ((IUIController)_ui).Open(new EncyclopediaUIData(false, forceVisibleAllPages));
                return true;
            }

            return false;
        }

        /// <summary>
        /// 도감 UI 닫기
        /// </summary>
        public void Close()
        {
            ((IUIController)_ui).Close();
        }

        /// <summary>
        /// 도감 특정 페이지로 이동
        /// </summary>
        public void SetPage(int category, int pageIndex, bool playFlipAnimation = false)
        {
            _ui.SetPage(category, pageIndex, playFlipAnimation);
        }

        /// <summary>
        /// 도감 특정 페이지로 이동
        /// </summary>
        public void SetPage(EncyclopediaInfo info, bool playFlipAnimation = false)
        {
            var pageIndex = -1;
            // Categories are searched in order, and the first one holding the page by reference
            // wins; pageIndex is written from inside the search. A page at Contents[1].Pages[3]
            // gives category 1, page 3.
            var category = System.Array.FindIndex(Encyclopedia.ContentData.Contents, c =>
            {
                var index = System.Array.FindIndex(c.Pages, page => page == info);
                if (index < 0)
                {
                    return false;
                }

                pageIndex = index;
                return true;
            });

            // An unknown page logs a warning and leaves the current page unchanged.
            if (category < 0 || pageIndex < 0)
            {
                Debug.LogWarning($"[Encyclopedia] 도감에 '{info.name}' 페이지가 없습니다!");
                return;
            }
            
            _ui.SetPage(category, pageIndex, playFlipAnimation);
        }

        /// <summary>
        /// 도감 페이지 이동
        /// </summary>
        public void MovePage(int delta, bool playFlipAnimation = false)
        {
            _ui.MovePage(delta, playFlipAnimation);
        }
    }
}
