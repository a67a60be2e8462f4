/*
 * Serializable pairing of a storage GameObject with an int size, set together through the
 * constructor or edited as public fields.
 */
using System;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class StorageInformation
    {
        public GameObject Storage;
        public int Size;

        public StorageInformation(GameObject storage, int size)
        {
            Storage = storage;
            Size = size;
        }
    }
}
