/*
 * Closes SerializableDictionary over string keys and int values for Unity serialization.
 */
using System;

namespace TalviNex.AudioControl
{
    [Serializable]
    public class StringPrioritySerializableDictionary : SerializableDictionary<string, int> { }
}
