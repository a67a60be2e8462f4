/*
 * Title-menu entry that quits the application through an ApplicationQuiter when submitted. It has
 * no start work, and it is hidden on the Xbox One and Xbox Series GameCore platforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameplayIngredients;
using NaughtyAttributes;
using TalviNex.Save;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    [Serializable]
    public class QuitGameTitleMenuAction : ITitleMenuAction
    {
        [SerializeField, Label("메뉴 이름")]
        LocalizedString _menuName;
        public LocalizedString MenuName => _menuName;
        public bool IsActive
        {
            get
            {
                // The platform is checked on every access. Every platform other than the two
                // GameCore Xbox targets shows the entry.
                return Application.platform switch {
                        RuntimePlatform.GameCoreXboxOne or RuntimePlatform.GameCoreXboxSeries => false,
                        _                                                                       => true,
                };
            }
        }

        [SerializeField]
        ApplicationQuiter _applicationQuiter;

        public IEnumerator StartCallback(List<string> files)
        {
            yield break;
        }

        public IEnumerator ExitCallback()
        {
            // Quit is called directly, without blocking input or fading first.
            _applicationQuiter.Quit();
            yield break;
        }
    }
}
