/*
 * Extension helpers for NodeCanvas graphs, covering parameter display, writability checks, tag
 * tests on the active FSM states, variable lookup, and save/load of blackboard variables.
 * ChangeGraphVariableRecursively sets a variable on the owner's graph. It then pushes the new
 * value down through sub-graph variable mappings by calling TryWriteConnectedVariables once per
 * active state. Variable save and load go through SaveFunction, keyed by a caller-supplied prefix
 * plus the variable name.
 */
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using NodeCanvas.StateMachines;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// NodeCanvas 확장 래퍼입니다.<br />
    /// <br />
    /// Wrapper for NodeCanvas extension.<br />
    /// </summary>
    public static class NodeCanvasExtension
    {
        /// <summary>
        /// Returns the parameter's current value as text when there is one, otherwise its name if
        /// it is defined or presumed dynamic, otherwise an empty string.
        /// </summary>
        public static string ShowMostUsefulBBParameterInfo<T>(this BBParameter<T> bbParameter)
        {
            if (bbParameter != null && bbParameter.value != null)
            {
                return bbParameter.value.ToString();
            }
            if (bbParameter.isDefined || bbParameter.isPresumedDynamic)
            {
                return bbParameter.name;
            }

            return string.Empty;
        }

        /// <summary>
        /// The property pattern is false for a null variable as well as for one that is not
        /// public-exposed or is property-bound.
        /// </summary>
        public static bool IsWritable(this Variable variable)
        {
            return variable is { isExposedPublic: true, isPropertyBound: false };
        }
        /// <summary>
        /// A mapping is writable only when it is not marked none, allows writing and points at a
        /// parent variable ID.
        /// </summary>
        public static bool IsWritable(this BBMappingParameter parameter)
        {
            return !parameter.isNone && parameter.canWrite && parameter.targetVariableID != null;
        }
        /// <summary>
        /// The recursive path checks every state from GetAllCurrentState and matches whole
        /// comma-separated tags. The non-recursive path does a plain substring test on the single
        /// current state's raw tag. So for a tag "Idle, Combat", "Comb" fails recursively but
        /// succeeds non-recursively.
        /// </summary>
        public static bool IsStateContainsTag(this FSMOwner owner, string tag, bool findInRecursive = true)
        {
            if(findInRecursive)
            {
                List<IState> states = owner.GetAllCurrentState();
                foreach (var state in states)
                {
                    if (!string.IsNullOrEmpty(state.tag))
                    {
                        // Spaces are stripped before splitting, so "Idle, Combat" yields ["Idle",
                        // "Combat"] and empty pieces from doubled commas are dropped.
                        string[] tags = state.tag.Replace(" ", "").Split(new[] { "," },StringSplitOptions.RemoveEmptyEntries);
                        if(IsContainsTag(in tags, tag))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return owner.GetCurrentState(false).tag?.Contains(tag) == true;
            }
            
        }
        /// <summary>
        /// Uses exact, case-sensitive string equality per element.
        /// </summary>
        public static bool IsContainsTag(in string[] tags, string tag)
        {
            foreach (var t in tags)
            {
                if (t.Equals(tag))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// If setting the variable throws, the error is logged and nothing is propagated.
        /// Otherwise, variables written at one stack level become the lookup set for the next
        /// level.
        /// </summary>
        public static void ChangeGraphVariableRecursively(FSMOwner owner, string variableName, object value)
        {
            try
            {
                owner.graph.blackboard.SetVariableValue(variableName, value);
            }
            catch (Exception)
            {
                Debug.LogError(owner.name + "에서 " + variableName + "에 해당하는 변수는 발견되지 않았습니다. fsm이 잘못 설계되었을 수 있습니다.");
                return;
            }

            Dictionary<string, Variable> previousVariables = new Dictionary<string, Variable>();
            Dictionary<string, Variable> currentVariables = new Dictionary<string, Variable>();
            Dictionary<string, Variable> variables = new Dictionary<string, Variable>();

            // The root variable's ID seeds the chain: a sub-graph mapping targeting this ID is
            // what starts the propagation.
            var first = owner.graph.blackboard.GetVariable(variableName);
            previousVariables.Add(first.ID, first);
            List<IState> fsmTopStack = owner.GetAllCurrentState();
            for (var stackIndex = 0; stackIndex < fsmTopStack.Count; stackIndex++)
            {
                var state = fsmTopStack[stackIndex];
                if (state == null)
                {
                    continue;
                }

                // Two dictionaries alternate as source and destination. Index 0 reads the root set
                // and writes variables, odd indexes read variables and write currentVariables, and
                // even indexes above 0 read currentVariables and write variables. For example,
                // root A maps to B at index 0, and B maps to C at index 1.
                if ((state as IGraphAssignable) is { } graphAssignable)
                {
                    if (stackIndex == 0)
                    {
                        variables.Clear();
                        TryWriteConnectedVariables(graphAssignable, in previousVariables, in variables);
                    }
                    else if (stackIndex % 2 == 1)
                    {
                        currentVariables.Clear();
                        TryWriteConnectedVariables(graphAssignable, in variables, in currentVariables);
                    }
                    else
                    {
                        variables.Clear();
                        TryWriteConnectedVariables(graphAssignable, in currentVariables, in variables);
                    }
                }
            }
        }
        /// <summary>
        /// `in` only stops the dictionary references from being reassigned, so entries can still be
        /// added to currentVariables. For each writable mapping whose parent variable ID is in
        /// previousVariables, the mapped sub-graph variable receives the mapping's value and is
        /// recorded by ID. Dictionary.Add throws if two mappings write the same sub-graph variable.
        /// </summary>
        public static void TryWriteConnectedVariables(this IGraphAssignable assignable, in Dictionary<string, Variable> previousVariables, in Dictionary<string, Variable> currentVariables)
        {
            // Nothing is written when the running instance disallows blackboard overrides or has
            // no mapping list.
            if (!assignable.currentInstance.allowBlackboardOverrides || assignable.variablesMap == null)
            {
                return;
            }
            foreach (var parameter in assignable.variablesMap)
            {
                if (parameter.IsWritable() && previousVariables.ContainsKey(parameter.targetVariableID))
                {
                    Variable variable = assignable.currentInstance.blackboard.GetVariableByID(parameter.targetSubGraphVariableID);
                    if (variable.IsWritable())
                    {
                        variable.value = parameter.value;
                        currentVariables.Add(variable.ID, variable);
                    }
                }
            }
        }
        /// <summary>
        /// Searches by exact name, first in the owner's own blackboard and then, only for an
        /// unbound graph that exists, the graph's blackboard. A name in the owner's blackboard
        /// therefore shadows the same name in the graph.
        /// </summary>
        public static bool TryGetVariable(this GraphOwner graphOwner, string variableName, out Variable variableOutput)
        {
            foreach (KeyValuePair<string, Variable> v in graphOwner.blackboard.variables)
            { 
                if (v.Value.name.Equals(variableName))
                {
                    variableOutput = v.Value;
                    return true;
                }
            }

            if (!graphOwner.graphIsBound && graphOwner.graph != null)
            {
                foreach (KeyValuePair<string, Variable> v in graphOwner.graph.blackboard.variables)
                {
                    if (v.Value.name.Equals(variableName))
                    {
                        variableOutput = v.Value;
                        return true;
                    }
                }
            }
            
            variableOutput = null;
            return false;
        }
        public static bool TryGetVariableValue<T>(this GraphOwner graphOwner, string variableName, out T valueOutput)
        {
            if(graphOwner.TryGetVariable(variableName, out Variable variable))
            {
                // The cast throws if the stored value is not a T, including a null value when T is
                // a value type.
                valueOutput = (T)variable.value;
                return true;
            }
            else
            {
                valueOutput = default;
                return false;
            }
        }
        /// <summary>
        /// Only entries whose dictionary key contains "#" are saved, under mainKey + variable name.
        /// If both blackboards hold such a variable with the same name, the graph's copy is written
        /// last under the same key.
        /// </summary>
        public static void SaveVariables(this GraphOwner graphOwner, string mainKey, string filePath)
        {
            foreach (KeyValuePair<string, Variable> v in graphOwner.blackboard.variables)
            {
                if (v.Key.Contains("#"))
                {
                    v.Value.Save(mainKey + v.Value.name, filePath);
                }
            }
            if (!graphOwner.graphIsBound && graphOwner.graph != null)
            {
                foreach (KeyValuePair<string, Variable> v in graphOwner.graph.blackboard.variables)
                {
                    if (v.Key.Contains("#"))
                    {
                        v.Value.Save(mainKey + v.Value.name, filePath);
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors SaveVariables with the same key scheme, so the same mainKey must be passed to
        /// read back what was saved.
        /// </summary>
        public static void LoadVariables(this GraphOwner graphOwner, string mainKey, string filePath)
        {
            foreach (KeyValuePair<string, Variable> v in graphOwner.blackboard.variables)
            {
                if (v.Key.Contains("#"))
                {
                    v.Value.Load(mainKey + v.Value.name, filePath);
                }
            }
            if (!graphOwner.graphIsBound && graphOwner.graph != null)
            {
                foreach (KeyValuePair<string, Variable> v in graphOwner.graph.blackboard.variables)
                {
                    if (v.Key.Contains("#"))
                    {
                        v.Value.Load(mainKey + v.Value.name, filePath);
                    }
                }
            }
        }
        public static void Save(this Variable variable, string key, string filePath)
        {
            SaveFunction.Save(key, variable.value);
        }
        public static void Load(this Variable variable, string key, string filePath)
        {
            // The stored value is read back as object and assigned directly to the variable.
            variable.value = SaveFunction.Load<object>(key);
        }
    }
}
