/*
 * Persists the cooldown list under one save key and restores it on load; when nothing was stored,
 * the controller gets an empty list.
 */
using System.Collections.Generic;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public class QuillCoolTimeSaver : MonoBehaviour, ISaveSession
    {
        private const string SaveKey = "System_QuillCoolTime";
        
        [SerializeField] private QuillCoolTimeController _quillCoolTimeController;
        
        public void Save()
        {
            SaveFunction.Save(SaveKey, _quillCoolTimeController.CoolTimeList);
        }

        public void Load()
        {
            SaveFunction.Load(SaveKey, out List<QuillCoolTimeInfo> loadedData);
            if (loadedData == null)
            {
                loadedData = new List<QuillCoolTimeInfo>();
            }

            // Replaces the list object rather than its contents.
            _quillCoolTimeController.CoolTimeList = loadedData;
        }
    }
}
