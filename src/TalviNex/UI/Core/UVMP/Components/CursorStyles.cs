using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Shared;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components
{
    /// <summary>
    /// How a cursor looks in each state: fill and outline sprites with and without focus, and optional frame
    /// animations played when the cursor enters the state from another one.
    /// </summary>
    [Serializable]
    public class CursorStyles
    {
        [Serializable]
        public class Frame
        {
            public float Time;
            public Sprite Fill;
            public Sprite Outline;
        }

        /// <summary>
        /// Frames shown when entering a state from <see cref="From"/>; each frame holds from its time to the next.
        /// A frame without a sprite shows the state's own sprite.
        /// </summary>
        [Serializable]
        public class Transition
        {
            public CursorState From;
            public float DurationSeconds = 0.2f;
            public List<Frame> Frames = new List<Frame>();

            public (Sprite fill, Sprite outline) EvaluateSprite((Sprite fill, Sprite outline) defaultSprites, float time)
            {
                var frame = Frames.Where(x => x != null && x.Time <= time).OrderBy(x => x.Time).LastOrDefault();
                if (frame == null)
                    return defaultSprites;

                return (frame.Fill ? frame.Fill : defaultSprites.fill, frame.Outline ? frame.Outline : defaultSprites.outline);
            }
        }

        [Serializable]
        public class Style
        {
            public Sprite FocusedFill;
            public Sprite FocusedOutline;
            public Sprite UnfocusedFill;
            public Sprite UnfocusedOutline;
            public List<Transition> StartTransitions = new List<Transition>();

            public (Sprite fill, Sprite outline) GetSpriteByFocusState(bool hasFocus) =>
                hasFocus ? (FocusedFill, FocusedOutline) : (UnfocusedFill, UnfocusedOutline);

            public bool TryGetStartTransition(CursorState previousState, out Transition transition)
            {
                transition = StartTransitions.FirstOrDefault(x => x != null && x.From == previousState && x.DurationSeconds > 0f);
                return transition != null;
            }
        }

        [SerializeField] private Style _default = new Style();
        [SerializeField] private Style _selected = new Style();
        [SerializeField] private Style _rejected = new Style();

        public Style this[CursorState state] => state switch
        {
            CursorState.Selected => _selected,
            CursorState.Rejected => _rejected,
            _ => _default,
        };
    }
}
