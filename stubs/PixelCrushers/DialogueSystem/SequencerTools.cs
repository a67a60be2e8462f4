// Stand-in for PixelCrushers.DialogueSystem.SequencerTools (Dialogue System): finds the subject a sequencer command names.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class SequencerTools
    {
        public static Transform GetSubject(string specifier, Transform speaker, Transform listener, Transform defaultSubject = null)
        {
            if (string.IsNullOrEmpty(specifier)) return defaultSubject;
            if (string.Equals(specifier, "speaker", System.StringComparison.OrdinalIgnoreCase)) return speaker;
            if (string.Equals(specifier, "listener", System.StringComparison.OrdinalIgnoreCase)) return listener;
            // A "tag=" specifier is matched here as a plain name, unlike the Dialogue System,
            // which finds an object by that tag.
            var registered = CharacterInfo.GetRegisteredActorTransform(specifier);
            if (registered != null) return registered;
            var go = GameObject.Find(specifier) ?? FindInactive(specifier);
            return go != null ? go.transform : defaultSubject;
        }

        // Like the Dialogue System's hard find, inactive objects are found too.
        static GameObject FindInactive(string name)
        {
            foreach (Transform t in Object.FindObjectsOfType(typeof(Transform), true)) if (t.name == name) return t.gameObject;
            return null;
        }

        public static GameObject FindSpecifier(string specifier)
        {
            var t = GetSubject(specifier, null, null);
            return t != null ? t.gameObject : null;
        }
    }
}
