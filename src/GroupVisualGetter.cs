/*
 * Builds a lookup from scene name to the GroupVisual asset that lists that scene, when the runtime
 * loads, by loading every GroupVisual under the "GroupVisuals" resources path. Both getters read
 * that lookup and return null for names that were never registered.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources 폴더에서 GroupVisual을 전부 읽어서 Dictionary에 Caching해놓는다.  
/// </summary>
public static class GroupVisualGetter
{    
    private static Dictionary<string, TalviNex.VisualControl.GroupVisual> _sceneReferenceZoneVisualDictionary;

    [RuntimeInitializeOnLoadMethod]
    private static void SetSceneReferenceZoneVisualDictionary()
    {
        _sceneReferenceZoneVisualDictionary = new();
       
        var presets = Resources.LoadAll<TalviNex.VisualControl.GroupVisual>("GroupVisuals");
        
        if (presets.Length > 0)
        {
            foreach (var preset in presets)
            {
                foreach (var sceneRef in preset.SceneReferences)
                {
                    // TryAdd keeps the first asset seen for a scene name, so when two assets list
                    // the same scene, whichever comes first in the loaded array wins.
                    _sceneReferenceZoneVisualDictionary.TryAdd(sceneRef.SceneName, preset);
                }
            }
        }
    }

    /// <summary>
    /// A null name throws from ContainsKey, because Dictionary rejects null keys.
    /// </summary>
    public static TalviNex.VisualControl.ZoneVisual GetZoneVisualFromGroupVisualBySceneReferenceName(string sceneReferenceName)
    {
        if(_sceneReferenceZoneVisualDictionary.ContainsKey(sceneReferenceName))
        {
            return _sceneReferenceZoneVisualDictionary[sceneReferenceName].ZoneVisual;
        }
        return null;
    }
    
    public static TalviNex.VisualControl.GroupVisual GetGroupVisualFromGroupVisualBySceneReferenceName(string sceneReferenceName)
    {
        if(_sceneReferenceZoneVisualDictionary.ContainsKey(sceneReferenceName))
        {
            return _sceneReferenceZoneVisualDictionary[sceneReferenceName];
        }
        return null;
    }
}
