using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core
{
    /// <summary>
    /// Ids of scene objects that stay the same from one session to the next, so their state can
    /// be saved under them: the scene and the path of the object in it ("Scene/Root/Child"), with
    /// the sibling index added where siblings share a name.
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
        /// The id of the object's parent; empty for an object at the root of its scene.
        /// </summary>
        public static string GetUniqueIDFromParent(Transform transform)
        {
            return transform && transform.parent ? GetUniqueID(transform.parent.gameObject) : string.Empty;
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
