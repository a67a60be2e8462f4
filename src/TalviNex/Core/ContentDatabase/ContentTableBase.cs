/*
 * Serves as the base ScriptableObject for content tables. InitTable gives the database an internal
 * entry point to a protected, overridable Initialize hook.
 */
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public abstract class ContentTableBase : ScriptableObject
    {
        internal void InitTable()
        {
            // The internal wrapper lets only this assembly trigger initialization while subclasses
            // override the protected hook.
            Initialize();
        }

        /// <summary>
        /// 테이블 초기화 시 호출됩니다.
        /// </summary>
        protected virtual void Initialize()
        {

        }

        [System.Obsolete("이것 대신 ContentDatabaseHandler.GetTable<T>(string)을 사용하세요, 이제 에셋 이름을 명시해야 합니다.")]
        protected static T GetTable<T>() where T : ContentTableBase
        {
            // Forwards to the handler's overload that takes no asset name.
            return ContentDatabaseHandler.GetTable<T>();
        }
    }
}
