/*
 * Internal contract for objects that name the effect they target through TargetVFXName.
 */
using System;
using TalviNex.EntityEnvironmentVFX.Data;
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.ShaderController.Buffer
{
    internal interface IEEVFXTargetable
    {
        public string TargetVFXName { get; }
    }
}
