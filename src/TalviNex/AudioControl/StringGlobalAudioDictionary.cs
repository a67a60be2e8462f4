/*
 * Closes SerializableDictionary over string keys and GlobalAudio values for Unity serialization.
 */
using System;

namespace TalviNex.AudioControl
{
    [Serializable]
    public class StringGlobalAudioDictionary : SerializableDictionary<string, GlobalAudio> { }
}
