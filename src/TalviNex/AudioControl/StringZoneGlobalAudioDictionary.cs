/*
 * Closes SerializableDictionary over string keys and ZoneGlobalAudio values for serialization.
 */
using System;

namespace TalviNex.AudioControl
{
    [Serializable]
    public class StringZoneGlobalAudioDictionary : SerializableDictionary<string, ZoneGlobalAudio> { }
}
