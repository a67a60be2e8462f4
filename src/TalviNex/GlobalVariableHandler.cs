/*
 * Holds the current value of every global variable in three dictionaries split by type and keyed
 * by id, seeded from the metadata bundle's initial values. An id is the bundle index plus one, so
 * id 1 is bundle entry 0. Each get or set converts the id to an index, checks it with CanUse, then
 * reads or writes only the dictionary for the requested type. A type mismatch or unusable id logs
 * an error and yields default or null instead of throwing. The dictionaries are null until
 * Initialize runs, which Awake does.
 */
using System;
using System.Collections.Generic;
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// <see cref="GlobalVariable"/>에 대한 백엔드입니다.
    /// </summary>
    [AddComponentMenu("")]
    [ManagerDefaultPrefab("GlobalVariableManager")]
    public class GlobalVariableHandler : Manager
    {
        [SerializeField]
        private GlobalVariableMetadataBundle _metadata;

        /// <summary>
        /// Each id is kept in at most one of these, the one matching its metadata type;
        /// GlobalVariableSaver replaces whole dictionaries on load.
        /// </summary>
        internal Dictionary<int, bool> _boolVariables;
        internal Dictionary<int, int> _intVariables;
        internal Dictionary<int, string> _stringVariables;

        internal GlobalVariableMetadataBundle Metadata => _metadata;

        /// <summary>
        /// 전역변수들을 초기화합니다.
        /// 변수의 추가/삭제가 이뤄지면 다시 초기화해야 합니다.
        /// </summary>
        private void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// 전역변수들을 초기화합니다.
        /// 변수의 추가/삭제가 이뤄지면 다시 초기화해야 합니다.
        /// </summary>
        internal void Initialize()
        {
            // Each dictionary is sized for the whole bundle, although each entry goes into only
            // one of them.
            _boolVariables = new Dictionary<int, bool>(_metadata.Bundle.Length);
            _intVariables = new Dictionary<int, int>(_metadata.Bundle.Length);
            _stringVariables = new Dictionary<int, string>(_metadata.Bundle.Length);

            for (int index = 0; index < _metadata.Bundle.Length; index++)
            {
                GlobalVariableMetadata metadata = _metadata.Bundle[index];

                // An unused entry gets no key but keeps its index, so later entries still get id
                // equal to index plus one.
                if (!metadata.Use) continue;

                switch (metadata.InitialValue.ValueType)
                {
                    case GlobalVariableData.Type.Boolean:
                        // Add throws on a duplicate key; fresh dictionaries are built first, so
                        // calling Initialize again is safe.
                        _boolVariables
                            .Add(GlobalVariableUtility.IndexToId(index), metadata.InitialValue.BoolValue);
                        break;

                    case GlobalVariableData.Type.Int:
                        _intVariables
                            .Add(GlobalVariableUtility.IndexToId(index), metadata.InitialValue.IntValue);
                        break;

                    case GlobalVariableData.Type.String:
                        _stringVariables
                            .Add(GlobalVariableUtility.IndexToId(index), metadata.InitialValue.StringValue);
                        break;
                }
            }
        }

        /// <summary>
        /// 전역변수의 값을 가져옵니다.
        /// </summary>
        /// <param name="id">찾을 전역변수의 Id</param>
        /// <typeparam name="T">변수의 타입</typeparam>
        /// <returns>값</returns>
        internal T GetVariable<T>(int id)
        {
            // For example, id 1 gives index 0, and id 0 gives index -1, which CanUse rejects.
            int index = GlobalVariableUtility.IdToIndex(id);

            if (CanUse(index))
            {
                Type type = typeof(T);

                // Only T exactly bool, int or string can match, so a T such as long or object
                // falls through to the error.
                if (type == typeof(bool) && _boolVariables.TryGetValue(id, out bool boolValue))
                    return (T) Convert.ChangeType(boolValue, typeof(bool));

                if (type == typeof(int) && _intVariables.TryGetValue(id, out int intValue))
                    return (T) Convert.ChangeType(intValue, typeof(int));

                if (type == typeof(string) && _stringVariables.TryGetValue(id, out string stringValue))
                    return (T) Convert.ChangeType(stringValue, typeof(string));
                
                Debug.LogError(
                    $"[GV] 변수 {GlobalVariableUtility.GetVariableIdString(id)}를 잘못된 타입으로 접근했습니다! 해당 변수는 {GetVariableType(index)} 타입 입니다. ");
            }
            else
            {
                Debug.LogError($"[GV] 변수 id='{id}'가 잘못됐습니다.");
            }

            // The result is false, 0 or null depending on T.
            return default;
        }

        /// <summary>
        /// 전역변수의 값을 설정합니다. T must match the variable's stored type, as in GetVariable.
        /// </summary>
        internal void SetVariable<T>(int id, T value)
        {
            int index = GlobalVariableUtility.IdToIndex(id);

            if (!CanUse(index))
            {
                Debug.LogError($"[GV] 변수 id='{id}'가 잘못됐습니다.");
                return;
            }

            // The bool and int checks test the runtime value, while the string check tests T, so a
            // null string is still stored and a string passed as object is rejected.
            if (value is bool boolValue && _boolVariables.ContainsKey(id)) _boolVariables[id] = boolValue;
            else if (value is int intValue && _intVariables.ContainsKey(id)) _intVariables[id] = intValue;
            else if (typeof(T) == typeof(string) && _stringVariables.ContainsKey(id)) _stringVariables[id] = value as string;
            else
                Debug.LogError(
                    $"[GV] 변수 {GlobalVariableUtility.GetVariableIdString(id)}를 잘못된 타입으로 접근했습니다! 해당 변수는 {GetVariableType(index)} 타입 입니다. ");
        }

        /// <summary>
        /// 전역변수의 값을 가져옵니다.\n
        /// 타입을 모르는 경우 사용합니다.
        /// </summary>
        /// <param name="id">찾을 전역변수의 Id</param>
        /// <returns>값</returns>
        internal object GetVariable(int id)
        {
            int index = GlobalVariableUtility.IdToIndex(id);

            if (CanUse(index))
            {
                // The type is taken from metadata, not from the dictionaries, so a loaded
                // dictionary without this id reaches the error below.
                GlobalVariableData.Type type = GetVariableType(index);

                switch (type)
                {
                    case GlobalVariableData.Type.Boolean:
                        if (_boolVariables.TryGetValue(id, out bool boolValue)) return boolValue;
                        break;

                    case GlobalVariableData.Type.Int:
                        if (_intVariables.TryGetValue(id, out int intValue)) return intValue;
                        break;

                    case GlobalVariableData.Type.String:
                        if (_stringVariables.TryGetValue(id, out string stringValue)) return stringValue;
                        break;
                }
                
                Debug.LogError($"[GV] 변수 {GlobalVariableUtility.GetVariableIdString(id)}가 {type} 그룹에 존재하지 않습니다!");
            }
            else
            {
                Debug.LogError($"[GV] 변수 id='{id}'가 잘못됐습니다.");
            }

            return null;
        }

        /// <summary>
        /// An out-of-range index logs here and the caller logs again; index -1 is shown as id 0.
        /// </summary>
        private bool CanUse(int index)
        {
            if (index >= 0 && index < _metadata.Bundle.Length) return _metadata.Bundle[index].Use;

            Debug.LogError($"[GV] 변수 {GlobalVariableUtility.GetVariableIdString(GlobalVariableUtility.IndexToId(index))}은 사용할 수 없습니다.");
            return false;
        }

        internal GlobalVariableData.Type GetVariableType(int index)
        {
            // The index is not bounds-checked here, so callers must pass one that lies inside the
            // bundle.
            return _metadata.Bundle[index].InitialValue.ValueType;
        }
    }
}
