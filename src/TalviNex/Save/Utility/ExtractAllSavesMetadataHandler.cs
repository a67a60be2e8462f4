using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Save.Utility
{
    /// <summary>
    /// Writes the metadata of saves made without it, one save a step, reporting its progress.
    /// </summary>
    public class ExtractAllSavesMetadataHandler
    {
        private readonly IReadOnlyList<string> _files;
        private readonly AbstractMultiplatformCacheSaver _saver;

        public ExtractAllSavesMetadataHandler(IReadOnlyList<string> files, AbstractMultiplatformCacheSaver saver)
        {
            _files = files;
            _saver = saver;
        }

        public int Count { get; private set; }
        public int Total => _files.Count;
        public float Progress => Total == 0 ? 1f : (float)Count / Total;
        public bool IsDone { get; private set; }

        public IEnumerator RunAsync()
        {
            foreach (var file in _files)
            {
                try
                {
                    _saver.ExtractMetadata(file);
                }
                catch (System.Exception exception)
                {
                    Debug.LogError($"[ExtractAllSavesMetadataHandler] {file}: {exception.Message}");
                }

                Count++;
                // Done as soon as the last save is written, before its step ends: the extraction popup's loop
                // shows completion when the handler reports done while it still steps it.
                IsDone = Count >= _files.Count;
                yield return null;
            }

            IsDone = true;
        }
    }
}
