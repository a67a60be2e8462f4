using System.Collections;
using System.Collections.Generic;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// <see cref="GlobalVariableHandler"/> 매니저 객체에 대한 세이브를 처리합니다.
    /// </summary>
    [AddComponentMenu("")]
    [RequireComponent(typeof(GlobalVariableHandler))]
    public class GlobalVariableSaver : AbstractMonoSavable
    {
        private const string _boolVariablesSaveKey = "System_Variables_Bool";
        private const string _intVariablesSaveKey = "System_Variables_Int";
        private const string _stringVariablesSaveKey = "System_Variables_String";

        private GlobalVariableHandler _handler;

        private void Awake()
        {
            // Priority and Order place this among other savables during save and load.
            Priority = OrderableOperation.Priority.VeryHigh;
            Order = 8;

            // RequireComponent guarantees the handler is on this object.
            _handler = GetComponent<GlobalVariableHandler>();
        }

        public override IEnumerator Save()
        {
            // Whole dictionaries are saved under fixed keys; renaming a key makes older saves look
            // empty.
            SaveFunction.Save(_boolVariablesSaveKey, _handler._boolVariables);
            SaveFunction.Save(_intVariablesSaveKey, _handler._intVariables);
            SaveFunction.Save(_stringVariablesSaveKey, _handler._stringVariables);

            yield break;
        }

        public override IEnumerator Load()
        {
            // 세이브 파일에 값이 저장되어 있지 않는 경우 초기값으로 유지
            if (SaveFunction.KeyExists(_boolVariablesSaveKey))
                _handler._boolVariables = SaveFunction.Load<Dictionary<int, bool>>(_boolVariablesSaveKey);

            // A loaded dictionary replaces the initialized one entirely, so Validation must run
            // afterwards.
            if (SaveFunction.KeyExists(_intVariablesSaveKey))
                _handler._intVariables = SaveFunction.Load<Dictionary<int, int>>(_intVariablesSaveKey);

            if (SaveFunction.KeyExists(_stringVariablesSaveKey))
                _handler._stringVariables = SaveFunction.Load<Dictionary<int, string>>(_stringVariablesSaveKey);

            // Repairs the loaded data against the current metadata: it adds missing ids and
            // removes disabled or retyped ones.
            Validation();

            yield break;
        }

        // 빌드 후 버전 업데이트에 따라 변수의 개수가 늘어났는데,
        // 로드된 세이브 파일에 새로 추가된 변수에 해당하는 쌍이 없을 수 있다.
        // 이 문제를 해결하기 위해 로드가 끝난 후 변수가 모두 다 잘 있는지 검사하고
        // 문제가 생겼다면 현재 메타데이터(InitialValue)를 기준으로 키-값 쌍을 추가해준다.
        // 
        // 세이브 파일에는 있지만 현재 메타데이터에는 사용할 수 없도록 설정되어 있다면
        // 키-값 쌍을 삭제해준다.
        // 또한, 메타데이터에서 변수의 타입이 변경되었다면 접근할 수 없는 변수가 생기기 때문에
        // 다른 타입의 변수는 제거하도록 한다.
        // 이것이 정답이 아닐 수 있음을 인식하자.
        private void Validation()
        {
            // Ids beyond the current metadata length are never visited, so such keys stay in the
            // dictionaries.
            for (int index = 0; index < _handler.Metadata.Bundle.Length; index++)
            {
                GlobalVariableMetadata metadata = _handler.Metadata.Bundle[index];
                int id = GlobalVariableUtility.IndexToId(index);

                if (!metadata.Use)
                {
                    // A disabled variable is removed from all three dictionaries, because its old
                    // type is unknown.
                    _handler._boolVariables.Remove(id);
                    _handler._intVariables.Remove(id);
                    _handler._stringVariables.Remove(id);
                    continue;
                }

                switch (metadata.InitialValue.ValueType)
                {
                    case GlobalVariableData.Type.Boolean:
                        if (!_handler._boolVariables.ContainsKey(id))
                        {
                            // Example: a save from a list of 10 variables loaded with 12 gets ids
                            // 11 and 12 at their initial values.
                            _handler._boolVariables.Add(id, metadata.InitialValue.BoolValue);

                            Debug.LogWarning(
                                $"[GV] 변수 {GlobalVariableUtility.GetVariableIdString(id)}가 세이브 데이터에 없어 기본 값(<color=red>{metadata.InitialValue.BoolValue}</color>)으로 추가되었습니다.");
                        }

                        // If a variable changed type, its old value is removed from the other
                        // dictionaries.
                        _handler._intVariables.Remove(id);
                        _handler._stringVariables.Remove(id);

                        break;

                    case GlobalVariableData.Type.Int:
                        if (!_handler._intVariables.ContainsKey(id))
                        {
                            _handler._intVariables.Add(id, metadata.InitialValue.IntValue);

                            Debug.LogWarning(
                                $"[GV] 변수 {GlobalVariableUtility.GetVariableIdString(id)}가 세이브 데이터에 없어 기본 값(<color=red>{metadata.InitialValue.IntValue}</color>)으로 추가되었습니다.");
                        }

                        _handler._boolVariables.Remove(id);
                        _handler._stringVariables.Remove(id);

                        break;

                    case GlobalVariableData.Type.String:
                        if (!_handler._stringVariables.ContainsKey(id))
                        {
                            _handler._stringVariables.Add(id, metadata.InitialValue.StringValue);

                            Debug.LogWarning(
                                $"[GV] 변수 {GlobalVariableUtility.GetVariableIdString(id)}가 세이브 데이터에 없어 기본 값(<color=red>{metadata.InitialValue.StringValue}</color>)으로 추가되었습니다.");
                        }

                        _handler._boolVariables.Remove(id);
                        _handler._intVariables.Remove(id);

                        break;
                }
            }
        }
    }
}
