using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// The portrait face of a dialogue subtitle panel (sequencer command SetFace): shows the face of the given name from
    /// the speaking actor's face info. An unknown face name leaves the portrait as it was.
    /// </summary>
    public class FaceController : MonoBehaviour
    {
        [SerializeField] private Image _faceImage;

        public void SetFace(FaceInfo faceInfo, string faceName)
        {
            var face = Find(faceInfo?.faces, faceName);
            if (face == null)
            {
                Debug.LogWarning($"{name}: no face named '{faceName}'");
                return;
            }
            _faceImage.sprite = face;
        }

        protected static Sprite Find(Sprite[] sprites, string spriteName) => sprites?.FirstOrDefault(s => s && s.name == spriteName);
    }
}
