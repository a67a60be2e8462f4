using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// The player's portrait (sequencer command SetPlayerFace): sets the face and the hat together, both by name from the
    /// player's face info. A hat name the face info lacks (or none) shows no hat.
    /// </summary>
    public class PlayerFaceController : FaceController
    {
        [SerializeField] private Image _hatImage;

        public void SetFaceWithHat(FaceInfo faceInfo, string faceName, string hatName)
        {
            SetFace(faceInfo, faceName);
            var hat = Find(faceInfo?.hats, hatName);
            _hatImage.sprite = hat;
            _hatImage.enabled = hat != null;
        }
    }
}
