/*
 * Records whether one broomstick theme can be crafted, with the theme string as the entry's key.
 * The theme is serialized but hidden in the inspector, so it comes from the constructor or from
 * deserialization.
 */
using System;
using MackySoft.Choice;
using NaughtyAttributes;
using UnityEngine;


namespace TalviNex.Core.ContentDatabase
{
    /// <summary> 빗자루 테마 마다 제작 가능 여부를 저장하는 구조체입니다. </summary>
    [System.Serializable]
    public class BroomstickCraftabilityTableData : CraftabilityTableData<string>
    {
        [SerializeField, HideInInspector] private string _theme;

        public override string Key => _theme;

        public BroomstickCraftabilityTableData(string theme, bool canCraft)
        {
            _theme = theme;
            CanCraft = canCraft;
        }
    }
}
