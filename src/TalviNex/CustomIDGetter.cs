using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// An id for this player, made once and kept in PlayerPrefs; the logs are filed under it.
    /// </summary>
    public static class CustomIDGetter
    {
        private const string ID_KEY = "System_CustomID";

        public static string GetID()
        {
            var id = PlayerPrefs.GetString(ID_KEY, string.Empty);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(ID_KEY, id);
                PlayerPrefs.Save();
            }

            return id;
        }
    }
}
