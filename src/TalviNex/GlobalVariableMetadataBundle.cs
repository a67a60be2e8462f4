/*
 * A ScriptableObject asset holding the array of variable metadata, where each id equals its index
 * plus one.
 */
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 전역변수 정보 묶음
    /// </summary>
    public class GlobalVariableMetadataBundle : ScriptableObject
    {
        [SerializeField]
        private GlobalVariableMetadata[] _bundle;

        public GlobalVariableMetadata[] Bundle => _bundle;
    }
}
