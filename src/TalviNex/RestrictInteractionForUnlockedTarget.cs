/*
 * Decides whether drawing is allowed for the configured object by looking up its encyclopedia
 * data.
 */
using TalviNex.Interaction;
using UnityEngine;

namespace TalviNex
{
    public class RestrictInteractionForUnlockedTarget : DrawingRestriction
    {
        [UnityEngine.Serialization.FormerlySerializedAs("entityKindIdentifier")] 
        [SerializeField] private ObjectIdentifier _objectIdentifier;
        
        protected override bool CanDrawing(Interactor interactor)
        {
            var data = Encyclopedia.GetData(_objectIdentifier.ID, false);
            // Returns false if no data exists for the ID.
            if(data == null)
            {
                return false;
            }

            // Otherwise the result is true only while the entry's unlock level is not yet
            // unlocked.
            return !Encyclopedia.IsUnlocked(data.UnlockLevel);
        }
    }
}
