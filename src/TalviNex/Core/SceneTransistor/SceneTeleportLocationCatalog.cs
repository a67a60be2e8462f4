/*
 * Keeps a table of named positions that Unity can save, since Unity cannot serialize a Dictionary
 * directly. The entries are stored as two parallel arrays. After loading, the arrays are copied
 * into the dictionary, and duplicate names get a numeric suffix. Before saving, the dictionary is
 * written back into the arrays. TryGetLocation reads only the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.SceneTransistor
{
    public class SceneTeleportLocationCatalog : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField][HideInInspector] private string[] _keys = new string[0];
        [SerializeField][HideInInspector] private Vector3[] _values = new Vector3[0];

        private Dictionary<string, Vector3> _locations = new Dictionary<string, Vector3>();

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            _locations.Clear();

            int count;
            // This loop assumes _values is at least as long as _keys. Example: keys
            // ["Gate","Gate","Gate"] become "Gate", "Gate_1" and "Gate_2".
            for (int i = 0; i < _keys.Length; ++i)
            {
                string key = _keys[i];
                Vector3 value = _values[i];

                count = 0;
                while (_locations.ContainsKey(key))//이미 존재하던 키값들에 대해서는 뒤에 숫자를 붙여서 인스펙터의 표시와 할당된키값에 차이가 나게끔함.(인스펙터에 보이는 것은 숫자가 없는 키 그대로)
                {
                    count++;
                    key = string.Format("{0}_{1}", _keys[i], count);
                }

                _locations[key] = value;
            }
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // The arrays are reallocated only when the entry count changes. Otherwise they are
            // overwritten in place, in the dictionary's enumeration order.
            if (_keys.Length != _locations.Count)
            {
                _keys = new string[_locations.Count];
                _values = new Vector3[_locations.Count];
            }

            int index = 0;
            foreach (var kvp in _locations)
            {
                // The suffixed key from OnAfterDeserialize is the one stored here.
                _keys[index] = kvp.Key;
                _values[index] = kvp.Value;
                index++;
            }
        }

        public bool TryGetLocation(string name, out Vector3 location)
        {
            location = Vector3.zero;
            // On a miss, TryGetValue leaves location at Vector3.zero and the method returns false.
            return _locations.TryGetValue(name, out location);//인스펙터에 보이는 것은 숫자가 없는 키 그대로. 따라서 문제 없음.
        }
    }
}
