/*
 * Shows the details of one chapter, or hides every part when given null. The title and description
 * objects are always present. The image is optional: each access to it goes through
 * InvokeCallbackIfNotNull, so an unassigned image reference is skipped. A chapter without an image
 * keeps the image object hidden even though the rest of the chapter is shown.
 */
using UnityEngine.Localization.Components;

namespace TalviNex
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class ChapterInformationView : MonoBehaviour
    {
        [SerializeField] private LocalizeStringEvent _chapterNameText = null;
        [SerializeField] private Image _chapterImage = null;
        [SerializeField] private LocalizeStringEvent _chapterDescriptionText = null;

        public void SetUp(Chapter chapter)
        {
            var isEmpty = chapter == null;

            _chapterNameText.gameObject.SetActive(!isEmpty);
            // This first pass only sets visibility; the callback further down may hide the image
            // again when the chapter has no sprite.
            this.InvokeCallbackIfNotNull(_chapterImage, x => x.gameObject.SetActive(!isEmpty));
            _chapterDescriptionText.gameObject.SetActive(!isEmpty);

            if (!isEmpty)
            {
                _chapterNameText.StringReference = chapter.Title;
                this.InvokeCallbackIfNotNull(_chapterImage, x =>
                {
                    if (chapter.ChapterImage == null)
                    {
                        x.gameObject.SetActive(false);
                    }
                    else
                    {
                        x.gameObject.SetActive(true);
                        x.sprite = chapter.ChapterImage;
                        // Resizes the image to the sprite's own pixel size, so the layout follows
                        // each chapter's artwork.
                        x.SetNativeSize();
                    }
                });
                _chapterDescriptionText.StringReference = chapter.Description;
            }
        }

        /// <summary>
        /// Runs the callback only when both the target and the callback are non-null.
        /// </summary>
        private void InvokeCallbackIfNotNull<T>(T target, Action<T> notNullCallback) where T : MonoBehaviour
        {
            if (target != null && notNullCallback != null)
                notNullCallback(target);
        }
    }
}
