// Stand-in for DG.Tweening.DOTweenPath (DOTween Pro): a component holding a path's waypoints and settings.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween Pro's component, this stub has no methods, so it never builds or plays a path
    /// tween from these settings and tween stays null.
    /// </summary>
    public class DOTweenPath : MonoBehaviour
    {
        public float delay, duration = 1;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve;
        public int loops = 1;
        public string id = "";
        public LoopType loopType = LoopType.Restart;
        public UpdateType updateType;
        public bool isSpeedBased, isLocal, isClosedPath, autoPlay = true, autoKill = true, relative;
        public PathType pathType;
        public PathMode pathMode = PathMode.Full3D;
        public int pathResolution = 10;
        public List<Vector3> wps = new List<Vector3>();
        public Tween tween;
    }
}
