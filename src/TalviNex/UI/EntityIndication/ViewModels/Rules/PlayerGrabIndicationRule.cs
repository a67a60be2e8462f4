/*
 * Shows the indicator while its grabbable object is not flying and the player's ObjectGrabber does
 * not report it as being in an invalid region. Grab, release, throw and throw-land events each
 * request a re-evaluation, which covers both the start and the end of a throw.
 */
using System;
using TalviNex.Grabbing;
using TriInspector;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    [Serializable]
    public class PlayerGrabIndicationRule : EntityIndicationRule
    {
        [SerializeField]
        [Required]
        private GrabbableObject _grabbableObject;

        /// <summary>
        /// Looked up from the player character on the first initialization and kept for later
        /// initializations.
        /// </summary>
        private ObjectGrabber _playerObjectGrabber;
        
        public override bool IsQualified()
        {
            // The grabbable check comes first, so a missing object returns false before the
            // grabber is queried.
            return _grabbableObject && !_grabbableObject.IsFlying && !_playerObjectGrabber.IsOnInvalidRegion(_grabbableObject);
        }

        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            if (!_playerObjectGrabber)
            {
                _playerObjectGrabber = PlayerCharacterFinder.GetComponentOfPC<ObjectGrabber>();
            }

            if (_grabbableObject)
            {
                _grabbableObject.Event_OnGrab.AddListener(RequestUpdateVisibility);
                _grabbableObject.Event_OnRelease.AddListener(RequestUpdateVisibility);
                _grabbableObject.Event_OnThrow.AddListener(RequestUpdateVisibility);
                _grabbableObject.Event_OnThrowLand.AddListener(RequestUpdateVisibility);
            }
        }

        protected override void OnDispose()
        {
            if (_grabbableObject)
            {
                _grabbableObject.Event_OnGrab.RemoveListener(RequestUpdateVisibility);
                _grabbableObject.Event_OnRelease.RemoveListener(RequestUpdateVisibility);
                _grabbableObject.Event_OnThrow.RemoveListener(RequestUpdateVisibility);
                _grabbableObject.Event_OnThrowLand.RemoveListener(RequestUpdateVisibility);
            }
        }
        
        /// <summary>
        /// Adapter for events that pass the grabber. The argument is ignored because IsQualified
        /// reads the object's own state.
        /// </summary>
        private void RequestUpdateVisibility(ObjectGrabber grabber)
        {
            RequestUpdateVisibility();
        }
    }
}
