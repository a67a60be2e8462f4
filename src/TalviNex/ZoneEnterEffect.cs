/*
 * Serializable record tying one scene to its entry text, a transition type name, enter and exit
 * durations and a custom-transition flag.
 */
using System;

namespace TalviNex
{
    [Serializable]
    public struct ZoneEnterEffect
    {
        public SceneReference SceneReference;
        public ZoneEnterText EnterText;
        public string ZoneTransitionType;
        public float EnterTransitionDuration;
        public float ExitTransitionDuration;
        public bool UseCustomTransition;
    }
}
