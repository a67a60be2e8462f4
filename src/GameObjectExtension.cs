/*
 * Adds GameObject extensions: a prefab test based on the object's scene, and a children list
 * returned as an array.
 */
using UnityEngine;

public static class GameObjectExtension
{
    public static bool IsPrefab(this GameObject gameObject)
    {
        // Counts as a prefab when its scene has no root objects or is named the same as the
        // object.
        return gameObject.scene.rootCount == 0 || gameObject.scene.name==gameObject.name;
    }

    public static GameObject[] GetAllChildren(this GameObject gameObject)
    {
        var children = new System.Collections.Generic.List<GameObject>();
        TalviNex.Utility.Utility.GetAllChildren(gameObject.transform, ref children, true);
        return children.ToArray();
    }
}
