using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core
{
    /// <summary>
    /// Ids of scene objects that stay the same from one session to the next, so their state can
    /// be saved under them: the id of the object's UniqueIDReference, else the scene and the path
    /// of the object in it ("Scene/Root/Child", with the sibling index where siblings share a name).
    /// </summary>
    public static class UniqueIDManager
    {
        public static string GetUniqueID(this Component component) => component ? GetUniqueID(component.gameObject) : null;

        public static string GetUniqueID(this GameObject gameObject)
        {
            if (!gameObject)
            {
                return null;
            }

            var reference = gameObject.GetComponent<UniqueIDReference>();
            return reference ? reference.ID : GetPathID(gameObject);
        }

        internal static string GetPathID(GameObject gameObject)
        {
            var names = new List<string>();
            for (var transform = gameObject.transform; transform; transform = transform.parent)
            {
                names.Add(GetNameInParent(transform));
            }

            names.Add(gameObject.scene.name);
            names.Reverse();
            return string.Join("/", names);
        }

        /// <summary>
        /// The id of the nearest UniqueIDReference at or above the object; empty when there is none.
        /// </summary>
        public static string GetUniqueIDFromParent(Transform transform)
        {
            var reference = transform ? transform.GetComponentInParent<UniqueIDReference>() : null;
            return reference ? reference.ID : string.Empty;
        }

        private static string GetNameInParent(Transform transform)
        {
            var parent = transform.parent;
            var sameName = 0;
            if (parent)
            {
                for (int i = 0; i < parent.childCount; i++)
                {
                    if (parent.GetChild(i).name == transform.name) sameName++;
                }
            }

            return sameName > 1 ? $"{transform.name}[{transform.GetSiblingIndex()}]" : transform.name;
        }
    }
}
