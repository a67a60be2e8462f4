/*
 * A component, marked obsolete, that saves and loads the graph blackboard variables whose names
 * start with "$". Keys are built from the object's unique ID plus the variable name. Save and Load
 * are coroutines that do all their work synchronously and then end. List-typed variables are
 * copied through per-element-type helpers, and Load finishes by sending an event to the graph
 * owner.
 */
using System.Collections;
using System.Collections.Generic;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using TalviNex.Core;
using UnityEngine;

namespace TalviNex.Save
{
    [System.Obsolete("NewBlackboardSaver를 대신 사용하세요.")]
    [RequireComponent(typeof(UniqueIDReference))]
    public class BlackboardSaver : AbstractMonoSavable
    {
        [SerializeField] private GraphOwner _graphOwner;
        private string _mainKey = string.Empty;
        public static readonly string LoadEventName = "OnBlackboardSaveDataLoaded";

        /// <summary>
        /// Fetches and caches the unique ID if it has not been set yet. With ID "X" and variable
        /// "$hp", the full key is "X_Blackboard_$hp".
        /// </summary>
        private string _savekey => string.IsNullOrEmpty(_mainKey) ? (_mainKey = UniqueIDManager.GetUniqueID(this)) + "_Blackboard_" : _mainKey + "_Blackboard_";

        private void Awake()
        {
            if (_graphOwner == null)
            {
                _graphOwner = GetComponent<GraphOwner>();
            }

            _mainKey = UniqueIDManager.GetUniqueID(this);

            Debug.Log("[블랙보드 저장_키 등록] " + $"Key: {_savekey}, GameObject: {name}, Scene: {gameObject.scene.name}" + "\t\t\t", gameObject);
        }

        public override IEnumerator Save()
        {
            string logString = "[저장_블랙보드_변수] " + $"{_savekey},\t{name},\t\t{gameObject.scene.name}" + "\t\t\t";
            // Only the graph's blackboard is scanned, not the owner's own blackboard.
            var variables = GetSaveVariables(_graphOwner, "$");
            int i = 0;
            foreach (var variable in variables)
            {
                string currentKey = _savekey + variable.name;
                // Strings are also IEnumerable, so they are excluded here and saved as single
                // values.
                if (variable.value is IEnumerable && !(variable.value is string))
                {
                    SaveVariableList<int>(variable, currentKey);
                    SaveVariableList<bool>(variable, currentKey);
                    SaveVariableList<char>(variable, currentKey);
                    SaveVariableList<GameObject>(variable, currentKey);
                    SaveVariableList<Transform>(variable, currentKey);
                    SaveVariableList<SpriteRenderer>(variable, currentKey);
                }
                else
                {
                    SaveFunction.Save(currentKey, variable.value);
                }

                logString += $"\n{++i}. {variable.name}, {variable.value}" + "        ";
            }
            Debug.Log(logString, gameObject);
            yield break;
        }

        public override IEnumerator Load()
        {
            string logString = "[불러오기_블랙보드_변수] " + $"{_savekey},\t{name},\t\t{gameObject.scene.name}" + "\t\t\t";
            var variables = GetSaveVariables(_graphOwner, "$");
            int i = 0;
            foreach (var variable in variables)
            {
                string currentKey = _savekey + variable.name;
                // Variables with no stored key keep their current value and are left out of the
                // log.
                if (SaveFunction.KeyExists(currentKey))
                {
                    // The branch follows the current value, so a variable whose value is null is
                    // loaded as a single object even if it is list-typed.
                    if (variable.value is IEnumerable && !(variable.value is string))
                    {
                        LoadVariableList<int>(variable, currentKey);
                        LoadVariableList<bool>(variable, currentKey);
                        LoadVariableList<char>(variable, currentKey);
                        LoadVariableList<GameObject>(variable, currentKey);
                        LoadVariableList<Transform>(variable, currentKey);
                        LoadVariableList<SpriteRenderer>(variable, currentKey);
                    }
                    else
                    {
                        variable.value = SaveFunction.Load<object>(currentKey);
                    }

                    logString += $"\n{++i}. {variable.name}, {variable.value}" + "        ";
                }
            }

            // The event is sent after all variables are assigned, even when nothing was found to
            // load.
            _graphOwner.SendEvent(LoadEventName);
            Debug.Log(logString, gameObject);
            yield break;
        }

        /// <summary>
        /// Returns, in blackboard order, every variable with a non-empty name starting with the
        /// prefix. An empty prefix matches every non-empty name.
        /// </summary>
        public static List<Variable> GetSaveVariables(IBlackboard blackboard, string identifier, string prefix = "$")
        {
            List<Variable> saveVariables = new List<Variable>();
            foreach (var variable in blackboard.GetVariables())
            {
                if (variable.name.Length > 0 && variable.name.StartsWith(prefix))
                {
                    saveVariables.Add(variable);
                }
            }

            return saveVariables;
        }

        public static List<Variable> GetSaveVariables(GraphOwner graphOwner, string prefix = "$")
        {
            List<Variable> saveVariables = new List<Variable>();
            saveVariables.AddRange(GetSaveVariables(graphOwner.graph.blackboard, graphOwner.name, prefix));
            return saveVariables;
        }

        internal static void SaveVariableList<T>(Variable saveVariable, string currentKey)
        {
            if (saveVariable.varType == typeof(List<T>))
            {
                // Copies each element into a new List<T> with a cast, which throws if an element
                // is not a T.
                List<T> saveList = new List<T>();
                foreach (var item in saveVariable.value as IEnumerable)
                {
                    saveList.Add((T)item);
                }
                SaveFunction.Save(currentKey, saveList);
            }
        }
        internal static void LoadVariableList<T>(Variable saveVariable, string currentKey)
        {
            if (saveVariable.varType == typeof(List<T>))
            {
                // Replaces the variable's value with the loaded list only when the variable is
                // declared as List<T>.
                saveVariable.value = SaveFunction.Load<List<T>>(currentKey);
            }
        }
    }
}
