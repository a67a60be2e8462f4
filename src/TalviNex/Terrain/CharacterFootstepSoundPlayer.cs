/*
 * Plays a footstep sound through AudioToolkit's AudioController at this object's position, using a
 * settable sound ID that falls back to a default.
 */
using AudioToolkit;

using UnityEngine;

namespace TalviNex.Terrain
{
    public class CharacterFootstepSoundPlayer : MonoBehaviour
    {
        private const string DEFAULT_SOUND_ID = "Ellie_Step_Grass";

        private string _footstepSoundID = DEFAULT_SOUND_ID;
        public string FootstepSoundID 
        {
            get => _footstepSoundID;
            // Null or empty input restores the default ID, so PlayFootstepSound always passes a
            // non-empty ID.
            set => _footstepSoundID = string.IsNullOrEmpty(value) ? DEFAULT_SOUND_ID : value;
        }

        public void PlayFootstepSound()
        {
            AudioController.Play(FootstepSoundID, transform.position);
        }
    }
}
