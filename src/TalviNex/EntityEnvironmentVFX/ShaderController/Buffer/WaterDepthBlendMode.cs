/*
 * Blend modes for water depth, with Korean inspector labels. The explicit values keep each stored
 * integer fixed even if the members are reordered.
 */
using System;
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.ShaderController.Buffer
{
    public enum WaterDepthBlendMode
    {
        [InspectorName("지우기")]
        Erase = 0,
        [InspectorName("더하기")]
        Add = 1,
        [InspectorName("빼기")]
        Subtract = 2,
        [InspectorName("곱하기")]
        Multiply = 3,
        [InspectorName("오버레이")]
        Overlay = 4,
        [InspectorName("스크린")]
        Screen = 5
    }
}
