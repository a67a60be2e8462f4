/*
 * Category entry view model that binds and unbinds no views. It only exposes its serialized array
 * of level theme types, read-only, for other code to read.
 */
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.UI.Manufacture
{
    public class RecipeCategoryItemUIViewModel : UIViewModel<CategoryItemUIView>
    {
        [SerializeField, FormerlySerializedAs("_visibLelevelThemeTypes")] private LevelThemeType[] _visibleLevelThemeTypes;

        public LevelThemeType[] VisibleLevelThemeTypes => _visibleLevelThemeTypes;
        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }
    }
}
