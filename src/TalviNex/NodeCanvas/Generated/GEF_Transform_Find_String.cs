/*
 * Wraps instance methods of Transform as NodeCanvas action tasks whose agent type is Transform, so
 * each call runs on the graph agent's Transform. On execution a task reads its arguments from
 * blackboard parameters and calls the method on the agent. If the method returns a value, the task
 * stores it in ReturnTarget, and then it ends with success in the same call. Any exception is
 * logged with the agent's name and ends the task with failure. The node summary starts with
 * agentInfo, which shows the Transform that the call targets.
 */
using System;

using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// [자동 생성됨] Transform의 메서드 Find을(를) 호출합니다.
    /// (UnityEngine.Transform)
    /// </summary>
    [Name("[GEF] Find($string) (Transform)", 0)]
    [Category("✫ TalviNex/UnityEngine/Transform")]
    [Description("[자동 생성됨] Transform의 메서드 Find을(를) 호출합니다.\n(UnityEngine.Transform)")]
    public class GEF_UnityEngine_Transform_Find_string : ActionTask<UnityEngine.Transform>
    {
        /// <summary>
        /// Holds the name or path of the child to look up, read from the blackboard when the task
        /// runs.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) n", 0)]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_n;

        /// <summary>
        /// Transform.Find returns null when no child matches, and that null is stored here as it
        /// is.
        /// </summary>
        [Name("(▲) 반환 값", 0)]
        [Tooltip("('Transform' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.Transform> ReturnTarget;

        protected override string info
        {
            // The agentInfo prefix names the Transform that the method will be called on.
            get { return $"{agentInfo} → Find({Arg_n}) → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_n.value;

                // A failed lookup still ends with success, because there is no null check, so
                // later nodes must test ReturnTarget themselves.
                var result = agent.Find(arg1);
                ReturnTarget.value = result;

                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : Find($string)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                EndAction(false);
            }
        }
    }

    /// <summary>
    /// [자동 생성됨] Transform의 메서드 GetInstanceID을(를) 호출합니다.
    /// (UnityEngine.Transform)
    /// </summary>
    [Name("[GEF] GetInstanceID() (Transform)", 0)]
    [Category("✫ TalviNex/UnityEngine/Transform")]
    [Description("[자동 생성됨] Transform의 메서드 GetInstanceID을(를) 호출합니다.\n(UnityEngine.Transform)")]
    public class GEF_UnityEngine_Transform_GetInstanceID : ActionTask<UnityEngine.Transform>
    {
        /// <summary>
        /// Receives the int instance id of the agent's Transform component.
        /// </summary>
        [Name("(▲) 반환 값", 0)]
        [Tooltip("('int' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<System.Int32> ReturnTarget;

        protected override string info
        {
            get { return $"{agentInfo} → GetInstanceID() → {ReturnTarget}"; }
        }

        protected override void OnExecute()
        {
            try
            {

                // This call takes no arguments, so nothing is read from the blackboard before it.
                var result = agent.GetInstanceID();
                ReturnTarget.value = result;

                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : GetInstanceID()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                EndAction(false);
            }
        }
    }

    /// <summary>
    /// [자동 생성됨] Transform의 메서드 SetParent을(를) 호출합니다.
    /// (UnityEngine.Transform)
    /// </summary>
    [Name("[GEF] SetParent($Transform) (Transform)", 0)]
    [Category("✫ TalviNex/UnityEngine/Transform")]
    [Description("[자동 생성됨] Transform의 메서드 SetParent을(를) 호출합니다.\n(UnityEngine.Transform)")]
    public class GEF_UnityEngine_Transform_SetParent_Transform : ActionTask<UnityEngine.Transform>
    {
        /// <summary>
        /// Holds the new parent Transform; a null value is passed on to SetParent, which detaches
        /// the agent from its parent.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) p", 0)]
        [Tooltip("'Transform' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Transform> Arg_p;

        protected override string info
        {
            // SetParent returns nothing, so this task has no ReturnTarget and its summary has no
            // result arrow.
            get { return $"{agentInfo} → SetParent({Arg_p})"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_p.value;

                // Uses the one-argument overload, so the choice of keeping the world position is
                // left to Unity's default.
                agent.SetParent(arg1);

                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : SetParent($Transform)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                EndAction(false);
            }
        }
    }

    /// <summary>
    /// [자동 생성됨] Transform의 메서드 SetParent을(를) 호출합니다.
    /// (UnityEngine.Transform)
    /// </summary>
    [Name("[GEF] SetParent($Transform, $bool) (Transform)", 0)]
    [Category("✫ TalviNex/UnityEngine/Transform")]
    [Description("[자동 생성됨] Transform의 메서드 SetParent을(를) 호출합니다.\n(UnityEngine.Transform)")]
    public class GEF_UnityEngine_Transform_SetParent_Transform_bool : ActionTask<UnityEngine.Transform>
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) parent", 0)]
        [Tooltip("'Transform' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.Transform> Arg_parent;

        /// <summary>
        /// When true, the agent keeps its world position, rotation and scale under the new parent;
        /// when false, its local values are kept instead.
        /// </summary>
        [Name("(▼) worldPositionStays", 0)]
        [Tooltip("'bool' 타입의 인자입니다.")]
        public BBParameter<System.Boolean> Arg_worldPositionStays;

        protected override string info
        {
            get { return $"{agentInfo} → SetParent({Arg_parent}, {Arg_worldPositionStays})"; }
        }

        protected override void OnExecute()
        {
            try
            {
                var arg1 = Arg_parent.value;
                var arg2 = Arg_worldPositionStays.value;

                // Parent and flag are read in that order and passed to the two-argument overload.
                agent.SetParent(arg1, arg2);

                // Success is reported once SetParent returns without throwing.
                EndAction(true);
            }
            catch (Exception ex)
            {
                Debug.LogError($"[GEF : SetParent($Transform, $bool)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {ex.Message}\n{ex.StackTrace}");
                EndAction(false);
            }
        }
    }

}
