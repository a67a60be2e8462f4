/*
 * Asset pairing a list of scenes with one ZoneVisual. GroupVisualGetter indexes these assets by
 * scene name at runtime load, so a scene listed in two assets resolves to whichever one is found
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.VisualControl
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "TalviNex/LevelDesign/GroupVisual", order = -977)]
    public class GroupVisual : ScriptableObject
    {
        [SerializeField] private List<global::SceneReference> _sceneReferences;
        [SerializeField] private ZoneVisual _zoneVisual;
        
        public List<global::SceneReference> SceneReferences 
        {
            get => _sceneReferences;
            set => _sceneReferences = value;
        }
        public ZoneVisual ZoneVisual
        {
            get => _zoneVisual;
            set => _zoneVisual = value;
        }
        public void AddSceneReference(global::SceneReference sceneReference)
        {
            _sceneReferences.Add(sceneReference);
        }
        
        /// <summary>
        /// Returns false when the reference is not in the list, leaving the list unchanged.
        /// </summary>
        public bool RemoveSceneReference(global::SceneReference sceneReference)
        {
            return _sceneReferences.Remove(sceneReference);
        }
    }
}
