/*
 * Inspector-serializable map from each marker category to its marker GameObject.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class MarkerViewPrefabSerializableDictionary :
        SerializableDictionary<MarkerCategory, UnityEngine.GameObject> { }
}
