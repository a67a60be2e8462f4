using System;
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// GV(GlobalVariable)를 관리합니다.
    /// </summary>
    public static class GlobalVariable
    {
        /// <summary>
        /// Cached on first use; Reset clears it so the next access fetches the handler from Manager
        /// again.
        /// </summary>
        private static GlobalVariableHandler _handlerInstance;

        private static GlobalVariableHandler Handler
        {
            get
            {
                // Lazy lookup, so static calls work without any scene object holding a reference.
                if (_handlerInstance is null) _handlerInstance = Manager.Get<GlobalVariableHandler>();
                return _handlerInstance;
            }
        }

        /// <summary>
        /// Id로 변수의 값을 가져옵니다.
        /// </summary>
        /// <param name="id">가져올 변수의 Id</param>
        /// <typeparam name="T">가져올 예상 타입</typeparam>
        /// <returns>값</returns>
        public static T Get<T>(this int id)
        {
            // Returns default(T) and logs an error on an unused id, an out-of-range id or a type
            // mismatch; it never throws for these.
            return Handler.GetVariable<T>(id);
        }

        /// <summary>
        /// Id로 해당 변수의 타입을 모르지만
        /// 값을 가져옵니다.
        /// </summary>
        /// <param name="id">가져올 변수의 Id</param>
        /// <returns>값</returns>
        public static object Get(int id)
        {
            // Returns a boxed bool, int or string, or null when the id cannot be used.
            return Handler.GetVariable(id);
        }

        /// <summary>
        /// 불리언(Bool, OnOff) 타입의 변수를 설정합니다.
        /// </summary>
        /// <param name="value">설정 값</param>
        public static void Set(int id, bool value)
        {
            Handler.SetVariable(id, value);
        }

        /// <summary>
        /// 정수(Int) 타입의 변수를 설정합니다.
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="value">설정 값</param>
        public static void Set(int id, int value)
        {
            Handler.SetVariable(id, value);
        }

        /// <summary>
        /// 문자열(String) 타입의 변수를 설정합니다.
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="value">설정 값</param>
        public static void Set(int id, string value)
        {
            Handler.SetVariable(id, value);
        }

        /// <summary>
        /// Only bool, int and string have storage; the handler's generic setter decides what
        /// happens for other T.
        /// </summary>
        public static void Set<T>(int id, T value)
        {
            Handler.SetVariable(id, value);
        }


        /// <summary>
        /// Runs before the first scene loads, so every variable starts from its metadata initial
        /// value.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void Reset()
        {
            // Dropping the cache forces a fresh Manager lookup before re-initializing.
            _handlerInstance = null;
            Handler.Initialize();
        }
        
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void AddInitializeOnBeforeLoadAction()
        {
            // Registered after the first scene load; from then on every GameLoader scene load
            // resets all values first.
            GameLoader.OnBeforeSceneLoading += Reset;
        }

        public static GlobalVariableData.Type GetVariableType(int id)
        {
            // Ids are 1-based and the handler expects an index, so id 1 reads entry 0 of the
            // metadata array.
            return Handler.GetVariableType(GlobalVariableUtility.IdToIndex(id));
        }
    }
}
