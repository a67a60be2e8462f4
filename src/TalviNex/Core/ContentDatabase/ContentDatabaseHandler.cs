using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    ///     각각의 유형의 게임 원시 데이터를 참조할 수 있는 데이터 베이스입니다.
    /// </summary>
    public static class ContentDatabaseHandler
    {
        /// <summary>
        /// Keyed by the table type's hash plus the asset name's hash. It is static, so it outlives
        /// scene loads.
        /// </summary>
        private static Dictionary<int, ContentTableBase> _cachedTables = new();


        /// <summary>
        ///     씬 언로드 후에도 캐싱된 데이터 테이블이 삭제되지 않아 에러가 발생하는 버그가 있습니다.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ClearCache()
        {
            _cachedTables.Clear();
        }




        /// <summary>
        ///     데이터 테이블 애셋 중 ValueTable{<typeparamref name="TKey"/>,<typeparamref name="TValue"/>} 유형의 테이블을 선택합니다.
        /// </summary>
        public static IEnumerable<(TKey key, TValue value)> QueryUniqueKeyTable<TKey, TValue>()
        {
            return ContentDatabaseAsset.Instance.QueryUniqueKeyTable<TKey, TValue>();
        }


        /// <summary>
        ///     데이터 테이블 애셋 중 ValueTable{<typeparamref name="string"/>,<typeparamref name="TValue"/>} 유형의 테이블을 선택합니다.
        /// </summary>
        public static IEnumerable<(string key, TValue value)> QueryUniqueKeyTable<TValue>()
        {
            return QueryUniqueKeyTable<string, TValue>();
        }


        /// <summary>
        ///     데이터 테이블 애셋 중 ValueTable{<typeparamref name="TKey"/>,<typeparamref name="TValue"/>} 유형의 테이블 중 특정 조건에 해당하는 행(항목)만 선택합니다.
        /// </summary>
        public static IEnumerable<TValue> QueryUniqueKeyTable<TKey, TValue>(
            Func<(TKey key, TValue value), bool> predicate)
        {
            return ContentDatabaseAsset.Instance.QueryUniqueKeyTable(predicate);
        }
        
        
        /// <summary>
        ///     데이터 테이블 애셋 중 ValueTable{<typeparamref name="string"/>,<typeparamref name="TValue"/>} 유형의 테이블 중 특정 조건에 해당하는 행(항목)만 선택합니다.
        /// </summary>
        public static IEnumerable<TValue> QueryUniqueKeyTable<TValue>(Func<(string key, TValue value), bool> predicate)
        {
            return QueryUniqueKeyTable<string, TValue>(predicate);
        }


        
        /// <summary>
        ///     데이터 테이블 모두를 검색합니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static IEnumerable<T> QueryTable<T>() where T : ContentTableBase
        {
            return ContentDatabaseAsset.Instance.QueryTable<T>();
        }
        
        /// <summary>
        ///     데이터 테이블 모두를 검색 후 T에 맞게 자릅니다.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static IEnumerable<T> QueryTable<T>(Func<T, bool> match) where T : ContentTableBase
        {
            return ContentDatabaseAsset.Instance.QueryTable ( match );
        }



        /// <summary>
        ///     데이터 자산 중 <typeparamref name="T"/> 유형의 데이터 테이블을 선택합니다.  
        /// </summary>
        [Obsolete("이것 대신 GetTable<T>(string)을 사용하세요, 이제 에셋 이름을 명시해야 합니다.")]
        public static T GetTable<T>() where T : ContentTableBase
        {
            return GetTable<T>(null);
        }


        /// <summary>
        /// Matches the exact runtime type and, when one is given, the asset name.
        /// </summary>
        internal static ContentTableBase GetTable(Type tableType, string assetName)
        {
            ContentDatabaseAsset table = ContentDatabaseAsset.Instance;


            if (!table)
            {
                return default;
            }

            // When both the type and the name are null, the key is 0.
            int key = (tableType?.GetHashCode() ?? 0) + (assetName?.GetHashCode() ?? 0);

            if (!_cachedTables.TryGetValue(key, out var value))
            {
                value = table.Tables.FirstOrDefault(
                    table =>
                        table.GetType() == tableType && (assetName == null || table.name == assetName));
                

                // Misses are not cached, so a missing table is searched for again on every call.
                if (value == null)
                {
                    return default;
                }
                else
                {
                    _cachedTables[key] = value;
                }
            }

            return value;
        }

        /// <summary>
        ///     데이터 자산 중 <typeparamref name="T"/> 유형의 데이터 테이블을 선택합니다.  
        /// </summary>
        public static T GetTable<T>(string assetName) where T : ContentTableBase
        {
            ContentDatabaseAsset table = ContentDatabaseAsset.Instance;


            if (!table)
            {
                return default;
            }


            Type tableType = typeof(T);


            // A null or empty name falls back to the type's name. For example,
            // GetTable<ReformTypeSettingsDataTableAsset>() looks for an asset named
            // "ReformTypeSettingsDataTableAsset".
            if (string.IsNullOrEmpty(assetName))
            { 
                assetName = tableType.Name;
            }

            int key = tableType.GetHashCode() + assetName?.GetHashCode() ?? 0;

            if (!_cachedTables.TryGetValue(key, out var value))
            {
                // Takes the first table of type T whose asset name matches.
                value = table.QueryTable<T>(table => assetName == null || table.name == assetName).FirstOrDefault();
                
                if (value == null)
                {
                    
                    return default;
                }
                else
                {
                    _cachedTables[key] = value;
                }
            }
            
            return value as T;
        }


        /// <summary>
        ///     키로 레코드를 찾습니다. 만약, 입력한 키의 레코드가 없다면 기본값을 반환합니다.
        /// </summary>
        public static TRecord GetRecordOrDefault<TKey, TRecord>(IUniqueKeyTable<TKey, TRecord> table, TKey key)
            where TRecord : ContentTableRecord<TKey>, new()
        {
            // Direct lookup when the table supports it. Otherwise keys and values are paired by
            // position.
            var uniqueTable = table as UniqueKeyContentTableBase<TKey, TRecord>;

            if (uniqueTable is not null)
            {
                if (uniqueTable.TryGetRecord(key, out var foundRecord))
                {
                    return foundRecord;
                }

                return default(TRecord);
            }
            else
            {
                // Walks Keys and uses the index reached to fetch the matching Value. This relies
                // on both collections enumerating in the same order.
                int index = 0;

                foreach (var foundKey in table.Keys)
                {
                    // Null keys are skipped and never match.
                    if (foundKey is not null && foundKey.Equals(key))
                    {
                        // ElementAt can walk Values from the start, so a scan over n keys can cost
                        // about n squared steps.
                        var record = table.Values.ElementAt(index);

                        return record;
                    }
                    else
                    {
                        index++;
                    }
                }

                return default(TRecord);
            }
        }
    }
}
