/*
 * Extends the Dialogue System trigger so that two more trigger kinds can start the dialogue: an
 * hour change reported by TimeManager, and a finished player scene transition reported by
 * SceneTransistor. OnEnable subscribes the matching handler and OnDisable removes it, so the
 * trigger value must not change while the component is enabled.
 */
using NaughtyAttributes;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Wrappers;
using TalviNex.Time;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalviNex
{
    public class CustomDialogueSystemTrigger : DialogueSystemTrigger
    {
        public override void OnEnable()
        {
            base.OnEnable();
            if (trigger == DialogueSystemTriggerEvent.OnUpdateHour)
            {
                TimeManager.OnTimeChanged += TryStart;
            }
            if (trigger == DialogueSystemTriggerEvent.OnAfterPlayerTransition)
            {
                SceneTransistor.OnAfterPlayerTransitScene += TryStart;
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();
            if (trigger == DialogueSystemTriggerEvent.OnUpdateHour)
            {
                TimeManager.OnTimeChanged -= TryStart;
            }
            if (trigger == DialogueSystemTriggerEvent.OnAfterPlayerTransition)
            {
                SceneTransistor.OnAfterPlayerTransitScene -= TryStart;
            }
        }

        /// <summary>
        /// This overload matches the scene-transition event's signature. The Scene argument is
        /// ignored, and no interactor is passed to the base TryStart.
        /// </summary>
        void TryStart(Scene lol)
        {
            base.TryStart(null);
        }
        
        void TryStart()
        {
            base.TryStart(null);
        }
    }
}
