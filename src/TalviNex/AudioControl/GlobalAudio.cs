/*
 * A serializable pair of music and ambience IDs, with private setters, so values come only from
 * the constructor or serialized fields.
 */
using System;
using UnityEngine;

namespace TalviNex.AudioControl
{
    [Serializable]
    public struct GlobalAudio
    {
        [SerializeField] private string _musicID;
        [SerializeField] private string _ambienceID;

        public string MusicID { get => _musicID; private set => _musicID = value; }
        public string AmbienceID { get => _ambienceID; private set => _ambienceID = value; }

        public GlobalAudio(string musicID, string ambienceID)
        {
            _musicID = musicID;
            _ambienceID = ambienceID;
        }
    }
}
