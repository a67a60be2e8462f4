/*
 * Reads a variable from the dialogue system's Lua environment, converts it to the generic type T,
 * and compares it with CompareValue. On a match the converted value is also written to
 * SaveValueAs.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Dialogue")]
    [Description("대화 시스템에서 사용 되는 변수의 값을 확인합니다.")]
    public class CheckDialogueVariable<T> : ConditionTask
    {
        public BBParameter<string>      VariableName;
        public BBParameter<T>           CompareValue;
        public BBParameter<T>           SaveValueAs;

        /// <summary>
        /// Cached reflection type of Lua.Result. It is reassigned on every check.
        /// </summary>
        private Type _resultType;
        
        protected override string info
        {
            get
            {
                string info = string.Format("<color=#FFD1A9>대화 변수:</color> {0} == {1}", VariableName, CompareValue);
                if(SaveValueAs != null)
                    if (SaveValueAs != null && (SaveValueAs.isDefined || !SaveValueAs.isNoneOrNull))
                        info += string.Format("\n<size=8>Save as {0}</size>", SaveValueAs);

                return info;
            }
        }

        protected override bool OnCheck()
        {
            bool isEqual = false;
            Lua.Result result = DialogueLua.GetVariable(VariableName.value);
            
            _resultType = typeof(Lua.Result);
            string targetTypeName = typeof(T).Name;

            // The accessor is chosen by T's CLR name. For example, T = float gives "Single", which
            // reads AsFloat. Any type other than int, float or bool reads AsString.
            var property = targetTypeName switch
                    {
                        "Int32" => _resultType.GetProperty("AsInt"),
                        "Single" => _resultType.GetProperty("AsFloat"),
                        "Boolean" => _resultType.GetProperty("AsBool"),
                        _ => _resultType.GetProperty("AsString"),
                    };

            object val = property.GetValue(result);

            // Equality goes through ObjectUtils.AnyEquals, so the boxed result and CompareValue
            // are compared as objects.
            isEqual = ObjectUtils.AnyEquals(val, CompareValue.value);

            // SaveValueAs is written only on a match, so a failed check leaves its previous value
            // in place.
            if (isEqual)
                SaveValueAs.value = (T)val;

            return isEqual;
        }
    }
}
