// Stand-in for Cinemachine.CinemachineCore (Cinemachine 2.x): the registry of brains and active virtual cameras, and the
// global blend override hook.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public sealed class CinemachineCore
    {
        public delegate CinemachineBlendDefinition GetBlendOverrideDelegate(ICinemachineCamera fromVcam, ICinemachineCamera toVcam, CinemachineBlendDefinition defaultBlend, MonoBehaviour owner);
        public static GetBlendOverrideDelegate GetBlendOverride;
        public static readonly string kVersionString = "2.9.7";

        static CinemachineCore s_Instance;
        public static CinemachineCore Instance => s_Instance ??= new CinemachineCore();

        readonly List<CinemachineBrain> _brains = new List<CinemachineBrain>();
        public int BrainCount { get { _brains.RemoveAll(b => b == null); return _brains.Count; } }
        public CinemachineBrain GetActiveBrain(int index) => index < BrainCount ? _brains[index] : null;
        internal void AddBrain(CinemachineBrain brain) { if (!_brains.Contains(brain)) _brains.Add(brain); }
        internal void RemoveBrain(CinemachineBrain brain) => _brains.Remove(brain);

        internal ICinemachineCamera TopCamera()
        {
            CinemachineVirtualCameraBase best = null;
            // Ties go to the camera FindObjectsOfType lists last, while Cinemachine prefers the
            // one activated most recently.
            foreach (var v in Object.FindObjectsOfType<CinemachineVirtualCameraBase>())
                if (best == null || v.Priority >= best.Priority) best = v;
            return best;
        }
        public int VirtualCameraCount => Object.FindObjectsOfType<CinemachineVirtualCameraBase>().Length;
        /// <summary>
        /// Indexes the unsorted FindObjectsOfType result; Cinemachine orders these cameras by
        /// priority.
        /// </summary>
        public CinemachineVirtualCameraBase GetVirtualCamera(int index) => Object.FindObjectsOfType<CinemachineVirtualCameraBase>()[index];
        public bool IsLive(ICinemachineCamera vcam) { foreach (var b in _brains) if (b != null && b.IsLive(vcam)) return true; return false; }
        public CinemachineBrain FindPotentialTargetBrain(CinemachineVirtualCameraBase vcam)
        {
            foreach (var b in _brains) if (b != null && b.isActiveAndEnabled) return b;
            return null;
        }
    }
}
