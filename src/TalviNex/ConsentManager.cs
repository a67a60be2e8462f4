using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The player's answer to the terms (data collection) consent, kept in PlayerPrefs.
    /// </summary>
    public static class ConsentManager
    {
        private const string CONSENT_KEY = "TermsConsent";

        /// <summary>
        /// The player has not answered yet.
        /// </summary>
        public static bool NeedsConsent => !PlayerPrefs.HasKey(CONSENT_KEY);

        public static bool IsGranted => PlayerPrefs.GetInt(CONSENT_KEY, 0) == 1;

        public static void SaveConsent(bool isGranted)
        {
            PlayerPrefs.SetInt(CONSENT_KEY, isGranted ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
