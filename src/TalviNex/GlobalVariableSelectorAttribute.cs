/*
 * Unity property attribute that tags a serialized field for editor drawing and carries options for
 * the label, the description and a type filter.
 */
using System;

using UnityEngine;

namespace TalviNex
{
    public class GlobalVariableSelectorAttribute : PropertyAttribute
    {
        #region Fields

        /// <summary>
        /// Label 표시 여부
        /// </summary>
        public bool IsShowLabel;
        /// <summary>
        /// Label 텍스트 대체
        /// </summary>
        public string AltLabel;
        /// <summary>
        /// 설명 표시 여부
        /// </summary>
        public bool IsShowDescription;
        /// <summary>
        /// 타입 지정 (null = 모든 타입)
        /// </summary>
        public GlobalVariableData.Type? AllowedVariableType;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Limits selection to one variable type; the alternate label defaults to empty.
        /// </summary>
        public GlobalVariableSelectorAttribute(GlobalVariableData.Type allowType, bool isShowLabel = true, bool isShowDescription = true, string altLabel = "")
        {
            IsShowLabel = isShowLabel;
            AltLabel = altLabel;
            IsShowDescription = isShowDescription;
            AllowedVariableType = allowType;
        }

        /// <summary>
        /// Leaves the allowed type null, which means any type; the shown fields use this form with
        /// label and description both turned off.
        /// </summary>
        public GlobalVariableSelectorAttribute(bool isShowLabel = true, bool isShowDescription = true, string altLabel = "")
        {
            IsShowLabel = isShowLabel;
            AltLabel = altLabel;
            IsShowDescription = isShowDescription;
            AllowedVariableType = null;
        }

        #endregion Constructors
    }
}
