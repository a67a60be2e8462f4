using System;
using System.Collections;

namespace TalviNex.Save.Utility
{
    /// <summary>
    /// How the cache savers work in this game, set up once at start (SaveSystemSetup).
    /// </summary>
    public class CacheSaverSettings
    {
        public static CacheSaverSettings Current { get; private set; } = new CacheSaverSettings();

        /// <summary>
        /// Runs the extraction of missing metadata, e.g. behind a progress popup. Without it the
        /// extraction runs on its own.
        /// </summary>
        public Func<ExtractAllSavesMetadataHandler, IEnumerator> ExtractAllSavesMetadataCoroutine { get; private set; }

        public static void Setup(Action<CacheSaverSettings> setup)
        {
            var settings = new CacheSaverSettings();
            setup?.Invoke(settings);
            Current = settings;
        }

        public CacheSaverSettings WithExtractAllSavesMetadataCoroutine(Func<ExtractAllSavesMetadataHandler, IEnumerator> coroutine)
        {
            ExtractAllSavesMetadataCoroutine = coroutine;
            return this;
        }
    }
}
