// Stand-in for SerializableDictionary<TKey, TValue> (serializable dictionary package, global namespace): a Dictionary kept as key and value lists for Unity-style serialization.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField] List<TKey> m_Keys = new List<TKey>();
    [SerializeField] List<TValue> m_Values = new List<TValue>();

    public SerializableDictionary() { }
    public SerializableDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }

    public void OnBeforeSerialize()
    {
        m_Keys.Clear();
        m_Values.Clear();
        foreach (var pair in this)
        {
            m_Keys.Add(pair.Key);
            m_Values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        Clear();
        for (int i = 0; i < Math.Min(m_Keys.Count, m_Values.Count); i++)
            if (m_Keys[i] != null) this[m_Keys[i]] = m_Values[i];
    }
}
