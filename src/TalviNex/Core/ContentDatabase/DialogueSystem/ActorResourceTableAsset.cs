/*
 * Stores per-actor resources, currently one icon sprite per actor key, in a Dictionary. Unity does
 * not serialize dictionaries, so the table copies it into two parallel arrays before saving and
 * merges them back after loading. Index i of _keys always pairs with index i of _values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase.DialogueSystem
{
    [Serializable]
    public class ActorResource
    {
        [field: SerializeField]
        [field: NaughtyAttributes.Label("인물 아이콘")]
        public Sprite Icon { get; private set; }
    }

    public class ActorResourceTableAsset : ContentTableBase,
        IUniqueKeyTable<ActorResource>,
        IUniqueKeyTable<string, ActorResource>,
        ISerializationCallbackReceiver
    {
        [SerializeField, HideInInspector]
        [FormerlySerializedAs("_resourceKeys")]
        private string[] _keys;

        [SerializeField, HideInInspector]
        [FormerlySerializedAs("_resourceValues")]
        private ActorResource[] _values;

        public IReadOnlyCollection<string> Keys => _keys;

        public IReadOnlyCollection<ActorResource> Values => _values;

        /// <summary>
        /// Rewrites both arrays from Resources on every save. A null or empty dictionary yields two
        /// zero-length arrays, not null ones.
        /// </summary>
        public void OnBeforeSerialize()
        {
            int length = Resources?.Count ?? 0;
            _keys = new string[length];
            _values = new ActorResource[length];

            if (length == 0)
            {
                return;
            }

            int index = 0;
            foreach (var kvp in Resources)
            {
                _keys[index] = kvp.Key;
                _values[index] = kvp.Value;
                index++;
            }
        }

        /// <summary>
        /// Merges the arrays into Resources without clearing it first. If a key appears twice, the
        /// first index wins and later ones are dropped.
        /// </summary>
        public void OnAfterDeserialize()
        {
            for (int index = 0; index < _keys.Length; index++)
            {
                if (!Resources.ContainsKey(_keys[index]))
                {
                    Resources[_keys[index]] = _values[index];
                }
            }
        }


        public Dictionary<string, ActorResource> Resources { get; private set; } = new Dictionary<string, ActorResource>();
    }
}
