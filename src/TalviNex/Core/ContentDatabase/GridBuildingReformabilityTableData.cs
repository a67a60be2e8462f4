/*
 * Reformability row keyed by a grid building theme GUID string. The key and IsReformable are set
 * only through the constructor, and the GUID is serialized but hidden in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class GridBuildingReformabilityTableData : ReformabilityTableData<string>
    {
        [SerializeField, HideInInspector]
        private string _themeGuid;


        public override string Key => _themeGuid;


        public GridBuildingReformabilityTableData(string themeGuid, bool isReformable)
        {
            _themeGuid   = themeGuid;
            IsReformable = isReformable;
        }
    }
}
