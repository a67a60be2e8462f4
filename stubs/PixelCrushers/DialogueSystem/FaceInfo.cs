// Stands in for the game's addition to the Dialogue System (PixelCrushers.DialogueSystem), the type of
// DialogueActor.StandardDialogueUISettings.faceInfo: the actor's portrait faces and hats, each found by its sprite's name.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class FaceInfo
    {
        public Sprite[] faces = new Sprite[0];
        public Sprite[] hats = new Sprite[0];
    }
}
