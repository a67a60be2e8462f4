/*
 * Asset listing zone entry effects per scene, looked up by scene name, with a default transition
 * type and default durations.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public class ZoneEnterEffectSet : ScriptableObject
    {
        public ZoneEnterEffect? this[string sceneName]
        {
            get
            {
                // The search is linear with exact, case-sensitive equality, so the first entry
                // wins if a scene repeats, and a null name matches nothing.
                int i = _zoneEnterEffects.FindIndex(x => x.SceneReference.SceneName.Equals(sceneName));

                if (i < 0)
                {
                    // Null, rather than a default struct, lets a missing scene be told apart from
                    // a real entry.
                    return null;
                }

                return _zoneEnterEffects[i];
            }
        }

        public string DefaultTransitionType = "Fade";
        public float DefaultEnterTransitionDuration = 0.5f;
        public float DefaultExitTransitionDuration = 0.5f;

        [SerializeField] private List<ZoneEnterEffect> _zoneEnterEffects = new List<ZoneEnterEffect>();
    }
}
