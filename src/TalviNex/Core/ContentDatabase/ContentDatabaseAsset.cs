/*
 * Provides a singleton ScriptableObject that holds every content table and offers typed queries
 * over them. The instance is loaded from Resources on first access, or created empty if no asset
 * exists there. At subsystem registration, each table is initialized in array order. The query
 * methods filter Tables by type and, for unique-key tables, pair keys with values by position.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Linq;
using System.Collections.Generic;

namespace TalviNex.Core.ContentDatabase
{
    public class ContentDatabaseAsset : ScriptableObject
    {
        public const string MODULE_TYPE_NAME = "Core";
        public const string ASSET_PATH = "TalviNex/Core/ContentDatabaseAsset";
        public const string DATABASE_TABLES_PATH = "TalviNex/Core/ContentDatabase_Tables";

        private static ContentDatabaseAsset _instance;

        public static ContentDatabaseAsset Instance
        {
            get
            {
                // Unity's bool conversion treats a destroyed instance as missing, so it gets
                // reloaded.
                if(!_instance)
                {
                    // 애셋 로드 혹은 생성
                    _instance = Resources.Load<ContentDatabaseAsset>(ASSET_PATH);
                    if (!_instance)
                    {
                        // The fallback instance exists only in memory, with no serialized tables
                        // loaded from an asset.
                        _instance = CreateInstance<ContentDatabaseAsset>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Runs at subsystem registration, before scene loading, so tables are initialized before
        /// scene code queries them.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void InitializeTables()
        {
            foreach (var table in Instance.Tables)
            {
                table.InitTable();
            }
        }

        [field:SerializeField]
        [field:FormerlySerializedAs("_tables")]
        public ContentTableBase[] Tables { get; private set; }

        internal IEnumerable<TValue> QueryUniqueKeyTable<TKey, TValue>(System.Func<(TKey, TValue), bool> predicate)
        {
            // Filters on the (key, value) pair but yields only values. For example, a predicate p
            // => p.Item1 == "a" yields each value stored under "a" across every matching table.
            return QueryUniqueKeyTable<TKey, TValue>().Where(predicate).Select(x => x.Item2);
        }

        internal IEnumerable<(TKey key, TValue value)> QueryUniqueKeyTable<TKey, TValue>()
        {
            return Tables.OfType<IUniqueKeyTable<TKey, TValue>>()
                .SelectMany(x => x.Keys.Zip(x.Values, (key, value) => (key, value)));
        }

        internal IEnumerable<T> QueryTable<T>() where T : ContentTableBase
        {
            return Tables.OfType<T>();
        }

        internal IEnumerable<T> QueryTable<T>(System.Func<T, bool> match) where T : ContentTableBase
        {
            return QueryTable<T>().Where(match);
        }

        internal T GetTable<T>() where T : ContentTableBase
        {
            // Returns the first table of that type in array order, or null if none exists.
            return QueryTable<T>().FirstOrDefault();
        }
    }
}
