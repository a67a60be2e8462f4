/*
 * Persists which grabbable object an ObjectGrabber is holding, as a string ID stored under a key
 * made of this component's own unique ID plus a fixed suffix. Saving writes the held object's ID,
 * or an empty string when nothing is held. Loading reads the ID back, finds the grabbable with a
 * matching ID among the candidates, and makes the grabber grab it. When no saved entry exists, the
 * optional initial object is grabbed instead. The coroutine overrides just run the session methods
 * and finish at once.
 */
using TalviNex.Core;
using TalviNex.Save;
using System;
using System.Collections;
using UnityEngine;

namespace TalviNex.Grabbing
{
    public class ObjectGrabberSaver : AbstractMonoSavable, ISaveSession
    {
        [SerializeField] private ObjectGrabber _objectGrabber = null;
        [SerializeField] private GrabbableObject[] _grabbableObjects = null;
        [SerializeField] private GrabbableObject _initGrabbableObject = null;

        private const string GRABBINGOBJECT_SAVE_KEY = "_ObjectGrabber_GrabbingObject";

        /// <summary>
        /// Filled on the first Save or Load, so the key depends on UniqueIDManager returning the
        /// same ID for this GameObject in every session.
        /// </summary>
        private string _uniqueID;

        void ISaveSession.Save()
        {
            if (string.IsNullOrEmpty(_uniqueID))
            {
                _uniqueID = UniqueIDManager.GetUniqueID(gameObject);
            }

            if (_objectGrabber.GrabbingObject != null)
            {
                string grabbingObjectGUID = UniqueIDManager.GetUniqueID(_objectGrabber.GrabbingObject);
                SaveFunction.Save(_uniqueID + GRABBINGOBJECT_SAVE_KEY, grabbingObjectGUID);
            }
            else
            {
                // An empty string, rather than no entry, marks that nothing was held, so Load
                // grabs nothing instead of falling back to the initial object.
                SaveFunction.Save(_uniqueID + GRABBINGOBJECT_SAVE_KEY, string.Empty);
            }
        }

        void ISaveSession.Load()
        {
            if (string.IsNullOrEmpty(_uniqueID))
            {
                _uniqueID = UniqueIDManager.GetUniqueID(gameObject);
            }

            if (_grabbableObjects == null || _grabbableObjects.Length == 0)
            {
                // With no candidates assigned, every GrabbableObject that FindObjectsOfType
                // returns is searched.
                _grabbableObjects = FindObjectsOfType<GrabbableObject>();
            }

            // After a failed load, grabbingObjectGUID is null, so the empty check below returns
            // right after the initial grab.
            if (!SaveFunction.Load<string>(_uniqueID + GRABBINGOBJECT_SAVE_KEY, out string grabbingObjectGUID))
            {
                if (_initGrabbableObject != null)
                {
                    _objectGrabber.Grab(_initGrabbableObject);
                }
            }

            if (string.IsNullOrEmpty(grabbingObjectGUID))
            {
                return;
            }

            // Each candidate's ID is computed and compared, and the first match wins; a saved ID
            // with no matching candidate leaves the grabber unchanged.
            GrabbableObject grabbableObject = Array.Find(_grabbableObjects, (grabbableObject) => grabbingObjectGUID == UniqueIDManager.GetUniqueID(grabbableObject));

            if (grabbableObject == null)
            {
                return;
            }

            _objectGrabber.Grab(grabbableObject);
        }

        public override IEnumerator Save()
        {
            (this as ISaveSession).Save();
            yield break;
        }

        public override IEnumerator Load()
        {
            (this as ISaveSession).Load();
            yield break;
        }
    }
}
