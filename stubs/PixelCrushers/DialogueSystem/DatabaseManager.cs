// Stand-in for PixelCrushers.DialogueSystem.DatabaseManager and DatabaseResetOptions (Dialogue System): the loaded databases merged into the master database.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public enum DatabaseResetOptions { RevertToDefault, KeepAllLoaded }

    public class DatabaseManager
    {
        readonly List<DialogueDatabase> m_loaded = new List<DialogueDatabase>();

        public DialogueDatabase defaultDatabase { get; set; }
        public DialogueDatabase masterDatabase { get; private set; }
        public DialogueDatabase MasterDatabase => masterDatabase;

        public DatabaseManager(DialogueDatabase defaultDatabase = null)
        {
            this.defaultDatabase = defaultDatabase;
            Rebuild();
        }

        void Rebuild()
        {
            masterDatabase = ScriptableObject.CreateInstance<DialogueDatabase>();
            masterDatabase.name = "Master Database";
            masterDatabase.Add(defaultDatabase);
            foreach (var db in m_loaded) masterDatabase.Add(db);
        }

        public void Add(DialogueDatabase database)
        {
            if (database == null || m_loaded.Contains(database) || database == defaultDatabase) return;
            m_loaded.Add(database);
            masterDatabase.Add(database);
            DialogueLua.AddDatabase(database);
        }

        public void Reset(DatabaseResetOptions options)
        {
            if (options == DatabaseResetOptions.RevertToDefault) m_loaded.Clear();
            Rebuild();
            Lua.ResetEnvironment();
        }
    }
}
