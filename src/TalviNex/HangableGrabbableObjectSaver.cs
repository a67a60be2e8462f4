/*
 * Persists which anchor a hangable grabbable object hangs on, under a key made from this object's
 * unique ID plus a fixed suffix. Save writes the current anchor's unique ID, or an empty string
 * when the object hangs on none. Load reads that ID back, finds the matching anchor among the
 * known anchors, snaps the object to it and hangs it there. The coroutine overrides run these in
 * one step and end at once.
 */
using TalviNex.Save;
using TalviNex.Hangable;
using TalviNex.Core;
using System.Collections;
using System;
using UnityEngine;

namespace TalviNex
{
    public class HangableGrabbableObjectSaver : AbstractMonoSavable, ISaveSession
    {
        [SerializeField] private HangableGrabbableObject _hangableGrabbableObject;
        /// <summary>
        /// Candidate anchors searched on load; filled from the editor context menu or, when empty
        /// at load time, by a scene-wide search.
        /// </summary>
        [SerializeField] private HangableAnchor[] _hangableAnchors;
        
        /// <summary>
        /// Appended to the object's unique ID to form the save key, so each saved object gets its
        /// own entry.
        /// </summary>
        private const string HANGABLEANCHOR_SAVE_KEY = "_HangableGrabbableObject_HangableAnchor";
        private const string HANGABLEPOSITION_SAVE_KEY = "_HangableGrabbableObject_HangablePosition";
        
        private string _uniqueID;

        [ContextMenu("FindHangableAnchors")]
        private void FindHangableAnchors()
        {
            _hangableAnchors = FindObjectsOfType<HangableAnchor>();
        }
        
        void ISaveSession.Load()
        {
            // The ID is looked up once and cached; Save and Load both need it before building the
            // key.
            if (string.IsNullOrEmpty(_uniqueID))
            {
                _uniqueID = UniqueIDManager.GetUniqueID(gameObject);
            }
            if(_hangableAnchors == null || _hangableAnchors.Length == 0)
            {
                _hangableAnchors = FindObjectsOfType<HangableAnchor>();
            }
            // The object is reset through Initialize when no saved entry is found.
            if (!SaveFunction.Load(_uniqueID + HANGABLEANCHOR_SAVE_KEY, out string hangableAnchorGUID))
            {
                _hangableGrabbableObject.Initialize();
            }
            
            // 못 걸린 상태
            if(string.IsNullOrEmpty(hangableAnchorGUID))
            {
                return;
            }
            
            // Anchors are matched by recomputing each one's unique ID and comparing it with the
            // saved one; if none matches, the saved state is ignored.
            var targetAnchor = Array.Find(_hangableAnchors, hangableAnchor => hangableAnchorGUID == UniqueIDManager.GetUniqueID(hangableAnchor));
            if(targetAnchor == null)
            {
                return;
            }
            // Position is snapped before Hang so the object starts at the anchor's snap point
            // rather than where the scene placed it.
            _hangableGrabbableObject.transform.position = targetAnchor.ObjectSnapPosition;
            _hangableGrabbableObject.Hang(targetAnchor);
            // A weight-based anchor would otherwise glide to the weight's position over several
            // frames; this puts it there at once.
            if(targetAnchor is WeightBasedHangableAnchor weightBasedHangableAnchor)
            {
                weightBasedHangableAnchor.SetPositionImmediately(_hangableGrabbableObject);
            }
        }

        void ISaveSession.Save()
        {
            if (string.IsNullOrEmpty(_uniqueID))
            {
                _uniqueID = UniqueIDManager.GetUniqueID(gameObject);
            }
            
            if(_hangableGrabbableObject.HangedAnchor != null)
            {
                // Anchors that are not a HangableAnchor cannot be identified, so nothing is
                // written and any earlier entry stays.
                var targetAnchor = _hangableGrabbableObject.HangedAnchor as HangableAnchor;
                if(targetAnchor == null)
                {
                    return;
                }
                SaveFunction.Save(_uniqueID + HANGABLEANCHOR_SAVE_KEY, UniqueIDManager.GetUniqueID(targetAnchor));
            }
            else
            {
                // An empty ID is stored to mean not hung, which Load treats as nothing to restore.
                SaveFunction.Save(_uniqueID + HANGABLEANCHOR_SAVE_KEY, string.Empty);
            }
        }

        public override IEnumerator Save()
        {
            ((ISaveSession)this).Save();
            yield break;
        }
        public override IEnumerator Load()
        {
            ((ISaveSession)this).Load();
            yield break;
        }
    }
}
