/*
 * A serializable reformability row keyed by a theme string. The constructor sets the hidden theme
 * key and whether that theme can be reformed.
 */
using System;
using TalviNex.Core.ContentDatabase;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class BroomstickReformabilityTableData : ReformabilityTableData<string>
    {
        [SerializeField] 
        [HideInInspector]
        private string _theme;
        
        public override string Key => _theme;

        public BroomstickReformabilityTableData(string theme, bool isReformable)
        {
            _theme = theme;
            IsReformable = isReformable;
        }
    }
}
