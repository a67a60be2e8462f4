/*
 * Exposes individual game methods as NodeCanvas action tasks, so that graphs can call each one as
 * a node. Each class wraps exactly one call. Tasks deriving from ActionTask<T> have the framework
 * resolve the agent as a component of type T and call that instance, while tasks deriving from
 * plain ActionTask call static members of GameInputManager or GameLevelGetter. On execution a task
 * reads its BBParameter inputs, makes the call, copies any out or return value back into a
 * blackboard parameter and ends with success in the same execution; an exception is logged and the
 * task ends with failure.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System;
using TalviNex;
using TalviNex.Grabbing;
using TalviNex.Hangable;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Wraps Fatigue.RecoverMaxFatiguePercent on the agent's Fatigue component; the Category path
    /// places the node in the task menu, and the $type markers in the Name text only label the
    /// argument types.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Fatigue")]
    [Name("[GEF] RecoverMaxFatiguePercent($float, $bool) (Fatigue)")]
    [Description("[자동 생성됨] Fatigue의 메서드 RecoverMaxFatiguePercent을(를) 호출합니다.\n(TalviNex.Fatigue)")]
    public class GEF_TalviNex_Fatigue_RecoverMaxFatiguePercent_float_bool : ActionTask<TalviNex.Fatigue>
    {
        /// <summary>
        /// The percent value is forwarded untouched; no range check happens in this task, so any
        /// value the bound variable holds, negative or above 100, reaches the Fatigue method as is.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) percent")]
        [Tooltip("\'float\' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_percent;

        /// <summary>
        /// Forwarded as is; how the flag changes the recovery is decided inside
        /// RecoverMaxFatiguePercent, not here.
        /// </summary>
        [Name("(▼) relative")]
        [Tooltip("\'bool\' 타입의 인자입니다.")]
        public BBParameter<System.Boolean> Arg_relative;

        /// <summary>
        /// The editor draws this text on the node, so it should stay cheap and free of side
        /// effects.
        /// </summary>
        protected override string info
        {
            get
            {
                // Label is the agent description followed by the call with both parameters' text
                // forms in signature order, e.g. agent → RecoverMaxFatiguePercent(percent,
                // relative).
                return base.agentInfo + " → RecoverMaxFatiguePercent(" + ((object)Arg_percent).ToString() + ", " + ((object)Arg_relative).ToString() + ")";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                // Values are read when the action runs, not when the graph loads, so a blackboard
                // variable changed earlier in the same graph run is seen here.
                System.Single tempArg_percent = Arg_percent.value;
                System.Boolean tempArg_relative = Arg_relative.value;
                // The agent is the Fatigue component resolved by the typed ActionTask base, so the
                // call goes to that specific instance.
                base.agent.RecoverMaxFatiguePercent(tempArg_percent, tempArg_relative);
                // Ending straight after the call makes this a one-shot action that succeeds in the
                // same execution and never stays in a running state.
                base.EndAction(true);
            }
            catch (Exception e)
            {
                // An exception from reading a parameter or from the call itself becomes a logged
                // error with message and stack trace, so it does not escape the task.
                UnityEngine.Debug.LogError("[GEF : RecoverMaxFatiguePercent($float, $bool)] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                // Reporting failure lets the graph take its failure branch instead of continuing
                // as if the call had worked.
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Parameterless wrapper for the agent's FixedUpdateMover; the task keeps no state, so two
    /// enable or disable nodes in a row simply make the call twice.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/FixedUpdateMover")]
    [Name("[GEF] DisableDirectionOverride() (FixedUpdateMover)")]
    [Description("[자동 생성됨] FixedUpdateMover의 메서드 DisableDirectionOverride을(를) 호출합니다.\n(TalviNex.FixedUpdateMover)")]
    public class GEF_TalviNex_FixedUpdateMover_DisableDirectionOverride : ActionTask<TalviNex.FixedUpdateMover>
    {
        protected override string info
        {
            get
            {
                // No parameters to show, so the label is just the agent description and the method
                // name.
                return base.agentInfo + " → DisableDirectionOverride()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                base.agent.DisableDirectionOverride();
                // Success is reported as soon as the call returns, with no wait for a later
                // physics step.
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : DisableDirectionOverride()] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// DisableMovement and EnableMovement are separate tasks; the graph itself must order them,
    /// since neither task remembers whether the other ran.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/FixedUpdateMover")]
    [Name("[GEF] DisableMovement() (FixedUpdateMover)")]
    [Description("[자동 생성됨] FixedUpdateMover의 메서드 DisableMovement을(를) 호출합니다.\n(TalviNex.FixedUpdateMover)")]
    public class GEF_TalviNex_FixedUpdateMover_DisableMovement : ActionTask<TalviNex.FixedUpdateMover>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → DisableMovement()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                // Same call-then-succeed pattern as the other mover tasks; only the method invoked
                // differs.
                base.agent.DisableMovement();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : DisableMovement()] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Turns the direction override on via the agent's FixedUpdateMover; DisableDirectionOverride
    /// is its counterpart node.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/FixedUpdateMover")]
    [Name("[GEF] EnableDirectionOverride() (FixedUpdateMover)")]
    [Description("[자동 생성됨] FixedUpdateMover의 메서드 EnableDirectionOverride을(를) 호출합니다.\n(TalviNex.FixedUpdateMover)")]
    public class GEF_TalviNex_FixedUpdateMover_EnableDirectionOverride : ActionTask<TalviNex.FixedUpdateMover>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → EnableDirectionOverride()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                base.agent.EnableDirectionOverride();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : EnableDirectionOverride()] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Turns movement back on through the agent's FixedUpdateMover, the counterpart of the
    /// DisableMovement node.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/FixedUpdateMover")]
    [Name("[GEF] EnableMovement() (FixedUpdateMover)")]
    [Description("[자동 생성됨] FixedUpdateMover의 메서드 EnableMovement을(를) 호출합니다.\n(TalviNex.FixedUpdateMover)")]
    public class GEF_TalviNex_FixedUpdateMover_EnableMovement : ActionTask<TalviNex.FixedUpdateMover>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → EnableMovement()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                base.agent.EnableMovement();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : EnableMovement()] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Toggles a tag-named setting on the mover; both the tag name and the on/off flag come from
    /// the blackboard.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/FixedUpdateMover")]
    [Name("[GEF] SetPreventMoveTagEnabled($string, $bool) (FixedUpdateMover)")]
    [Description("[자동 생성됨] FixedUpdateMover의 메서드 SetPreventMoveTagEnabled을(를) 호출합니다.\n(TalviNex.FixedUpdateMover)")]
    public class GEF_TalviNex_FixedUpdateMover_SetPreventMoveTagEnabled_string_bool : ActionTask<TalviNex.FixedUpdateMover>
    {
        /// <summary>
        /// The tag name is passed on unchecked, so a null or empty string reaches
        /// SetPreventMoveTagEnabled unchanged.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) tagName")]
        [Tooltip("\'string\' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_tagName;

        /// <summary>
        /// True or false is forwarded directly as the method's second argument.
        /// </summary>
        [Name("(▼) enabled")]
        [Tooltip("\'bool\' 타입의 인자입니다.")]
        public BBParameter<System.Boolean> Arg_enabled;

        protected override string info
        {
            get
            {
                // Label lists tag name then flag, matching the method's parameter order.
                return base.agentInfo + " → SetPreventMoveTagEnabled(" + ((object)Arg_tagName).ToString() + ", " + ((object)Arg_enabled).ToString() + ")";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                // Both arguments are copied into locals before the call, so the call sees one
                // consistent pair of values.
                System.String tempArg_tagName = Arg_tagName.value;
                System.Boolean tempArg_enabled = Arg_enabled.value;
                base.agent.SetPreventMoveTagEnabled(tempArg_tagName, tempArg_enabled);
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : SetPreventMoveTagEnabled($string, $bool)] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Static wrapper: derives from untyped ActionTask, so the node needs no agent component and
    /// the call goes to GameInputManager directly.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/GameInputManager")]
    [Name("[GEF] ActivatePlayerInput() (GameInputManager)")]
    [Description("[자동 생성됨] GameInputManager의 메서드 ActivatePlayerInput을(를) 호출합니다.\n(TalviNex.GameInputManager)")]
    public class GEF_TalviNex_GameInputManager_ActivatePlayerInput : ActionTask
    {
        protected override string info
        {
            get
            {
                // No agentInfo prefix, because the result does not depend on any agent.
                return "GameInputManager.ActivatePlayerInput()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                TalviNex.GameInputManager.ActivatePlayerInput();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                // A task without an agent type may have no agent, so the log falls back to the
                // text null instead of reading a name.
                UnityEngine.Debug.LogError("[GEF : ActivatePlayerInput()] " + (base.agent != null ? base.agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    [Category("✫ TalviNex/TalviNex/GameInputManager")]
    [Name("[GEF] DeactivatePlayerInput() (GameInputManager)")]
    [Description("[자동 생성됨] GameInputManager의 메서드 DeactivatePlayerInput을(를) 호출합니다.\n(TalviNex.GameInputManager)")]
    public class GEF_TalviNex_GameInputManager_DeactivatePlayerInput : ActionTask
    {
        protected override string info
        {
            get
            {
                return "GameInputManager.DeactivatePlayerInput()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                TalviNex.GameInputManager.DeactivatePlayerInput();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : DeactivatePlayerInput()] " + (base.agent != null ? base.agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// The node succeeds as soon as the static call returns; it does not itself wait for any button
    /// press.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/GameInputManager")]
    [Name("[GEF] EnableAnyButtonPressEventForOnce() (GameInputManager)")]
    [Description("[자동 생성됨] GameInputManager의 메서드 EnableAnyButtonPressEventForOnce을(를) 호출합니다.\n(TalviNex.GameInputManager)")]
    public class GEF_TalviNex_GameInputManager_EnableAnyButtonPressEventForOnce : ActionTask
    {
        protected override string info
        {
            get
            {
                return "GameInputManager.EnableAnyButtonPressEventForOnce()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                TalviNex.GameInputManager.EnableAnyButtonPressEventForOnce();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : EnableAnyButtonPressEventForOnce()] " + (base.agent != null ? base.agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// No argument is passed, so which action map ends up active is determined entirely inside
    /// GameInputManager.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/GameInputManager")]
    [Name("[GEF] SwitchCurrentActionMapToPreviousActionMap() (GameInputManager)")]
    [Description("[자동 생성됨] GameInputManager의 메서드 SwitchCurrentActionMapToPreviousActionMap을(를) 호출합니다.\n(TalviNex.GameInputManager)")]
    public class GEF_TalviNex_GameInputManager_SwitchCurrentActionMapToPreviousActionMap : ActionTask
    {
        protected override string info
        {
            get
            {
                return "GameInputManager.SwitchCurrentActionMapToPreviousActionMap()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                TalviNex.GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : SwitchCurrentActionMapToPreviousActionMap()] " + (base.agent != null ? base.agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Static call that takes an action map name and a remember flag, both read from the
    /// blackboard.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/GameInputManager")]
    [Name("[GEF] SwitchCurrentActionMapWithBinding($string, $bool) (GameInputManager)")]
    [Description("[자동 생성됨] GameInputManager의 메서드 SwitchCurrentActionMapWithBinding을(를) 호출합니다.\n(TalviNex.GameInputManager)")]
    public class GEF_TalviNex_GameInputManager_SwitchCurrentActionMapWithBinding_string_bool : ActionTask
    {
        /// <summary>
        /// The map name is forwarded without checking that such a map exists; a failing lookup
        /// inside the call would surface as an exception and end the task with failure.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) actionMap")]
        [Tooltip("\'string\' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_actionMap;

        /// <summary>
        /// Forwarded as the second argument; its effect is decided by
        /// SwitchCurrentActionMapWithBinding.
        /// </summary>
        [Name("(▼) remember")]
        [Tooltip("\'bool\' 타입의 인자입니다.")]
        public BBParameter<System.Boolean> Arg_remember;

        protected override string info
        {
            get
            {
                return "GameInputManager.SwitchCurrentActionMapWithBinding(" + ((object)Arg_actionMap).ToString() + ", " + ((object)Arg_remember).ToString() + ")";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                System.String tempArg_actionMap = Arg_actionMap.value;
                System.Boolean tempArg_remember = Arg_remember.value;
                // Both values were copied into locals just above, so the static call receives them
                // in signature order.
                TalviNex.GameInputManager.SwitchCurrentActionMapWithBinding(tempArg_actionMap, tempArg_remember);
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : SwitchCurrentActionMapWithBinding($string, $bool)] " + (base.agent != null ? base.agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// The only task in this set with a return value: the result of the static GameLevelGetter.Get
    /// is written into a blackboard parameter.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/GameLevelGetter")]
    [Name("[GEF] Get($string) (GameLevelGetter)")]
    [Description("[자동 생성됨] GameLevelGetter의 메서드 Get을(를) 호출합니다.\n(TalviNex.GameLevelGetter)")]
    public class GEF_TalviNex_GameLevelGetter_Get_string : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) sceneName")]
        [Tooltip("\'string\' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_sceneName;

        /// <summary>
        /// Output slot: after a successful call it holds the GameLevel returned by Get.
        /// </summary>
        [Name("(▲) 반환 값")]
        [Tooltip("(\'GameLevel\' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<TalviNex.GameLevel> ReturnTarget;

        protected override string info
        {
            get
            {
                // Label shows the input and then the output target, e.g. Get(sceneName) → target
                // parameter.
                return "GameLevelGetter.Get(" + ((object)Arg_sceneName).ToString() + ") → " + ((object)ReturnTarget).ToString();
            }
        }

        protected override void OnExecute()
        {
            try
            {
                // The argument is read inline; if Get throws, the assignment below is skipped, so
                // ReturnTarget keeps whatever value it had before.
                TalviNex.GameLevel result = TalviNex.GameLevelGetter.Get(Arg_sceneName.value);
                // Whatever Get returns, including null, is stored as is; the task does not treat a
                // null level as failure.
                ReturnTarget.value = result;
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : Get($string)] " + (base.agent != null ? base.agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Wraps ObjectGrabber.ForceRelease, which has one out parameter and one input; the out value
    /// is surfaced as a blackboard output.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Grabbing/ObjectGrabber")]
    [Name("[GEF] ForceRelease(out $bool, $bool) (ObjectGrabber)")]
    [Description("[자동 생성됨] ObjectGrabber의 메서드 ForceRelease을(를) 호출합니다.\n(TalviNex.Grabbing.ObjectGrabber)")]
    public class GEF_TalviNex_Grabbing_ObjectGrabber_ForceRelease_out_bool_bool : ActionTask<TalviNex.Grabbing.ObjectGrabber>
    {
        /// <summary>
        /// Input passed as the method's second argument.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) ignoreTriggers")]
        [Tooltip("\'bool\' 타입의 인자입니다.")]
        public BBParameter<System.Boolean> Arg_ignoreTriggers;

        /// <summary>
        /// Output slot filled from the method's out argument once the call has returned.
        /// </summary>
        [ParadoxNotion.Design.Header("출력")]
        [Name("(▲) isConflicted")]
        [Tooltip("\'bool\' 타입의 인자입니다.")]
        public BBParameter<System.Boolean> Out_isConflicted;

        protected override string info
        {
            get
            {
                // Parameters appear in the method's signature order, out argument first, even
                // though the output field is declared after the input field.
                return base.agentInfo + " → ForceRelease(" + ((object)Out_isConflicted).ToString() + ", " + ((object)Arg_ignoreTriggers).ToString() + ")";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                System.Boolean tempArg_ignoreTriggers = Arg_ignoreTriggers.value;
                // A local is required because C# cannot pass a property such as BBParameter.value
                // as an out argument; the value is copied to the blackboard afterwards.
                System.Boolean tempOut_isConflicted;
                base.agent.ForceRelease(out tempOut_isConflicted, tempArg_ignoreTriggers);
                // Written only after a normal return; if ForceRelease throws, Out_isConflicted
                // keeps its previous value.
                Out_isConflicted.value = tempOut_isConflicted;
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : ForceRelease(out $bool, $bool)] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Asks the agent's ObjectGrabber to grab the object held in the blackboard parameter.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Grabbing/ObjectGrabber")]
    [Name("[GEF] Grab($GrabbableObject) (ObjectGrabber)")]
    [Description("[자동 생성됨] ObjectGrabber의 메서드 Grab을(를) 호출합니다.\n(TalviNex.Grabbing.ObjectGrabber)")]
    public class GEF_TalviNex_Grabbing_ObjectGrabber_Grab_GrabbableObject : ActionTask<TalviNex.Grabbing.ObjectGrabber>
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) grabbableObject")]
        [Tooltip("\'GrabbableObject\' 타입의 인자입니다.")]
        public BBParameter<TalviNex.Grabbing.GrabbableObject> Arg_grabbableObject;

        protected override string info
        {
            get
            {
                return base.agentInfo + " → Grab(" + ((object)Arg_grabbableObject).ToString() + ")";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                // A null or unset grabbable is passed on unchanged; any exception the call raises
                // ends the task with failure.
                TalviNex.Grabbing.GrabbableObject tempArg_grabbableObject = Arg_grabbableObject.value;
                base.agent.Grab(tempArg_grabbableObject);
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : Grab($GrabbableObject)] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Calls Hang on the agent's HangableGrabbableObject with an anchor taken from the blackboard.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Hangable/HangableGrabbableObject")]
    [Name("[GEF] Hang($IAnchor) (HangableGrabbableObject)")]
    [Description("[자동 생성됨] HangableGrabbableObject의 메서드 Hang을(를) 호출합니다.\n(TalviNex.Hangable.HangableGrabbableObject)")]
    public class GEF_TalviNex_Hangable_HangableGrabbableObject_Hang_IAnchor : ActionTask<TalviNex.Hangable.HangableGrabbableObject>
    {
        /// <summary>
        /// Typed by interface, so the bound variable may hold any object that implements IAnchor.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) anchor")]
        [Tooltip("\'IAnchor\' 타입의 인자입니다.")]
        public BBParameter<TalviNex.Hangable.IAnchor> Arg_anchor;

        protected override string info
        {
            get
            {
                return base.agentInfo + " → Hang(" + ((object)Arg_anchor).ToString() + ")";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                TalviNex.Hangable.IAnchor tempArg_anchor = Arg_anchor.value;
                base.agent.Hang(tempArg_anchor);
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : Hang($IAnchor)] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Parameterless ForceRelease on HangablePlayer; it is a separate class from the ObjectGrabber
    /// task because each wrapper is tied to one method signature on one agent type.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Hangable/HangablePlayer")]
    [Name("[GEF] ForceRelease() (HangablePlayer)")]
    [Description("[자동 생성됨] HangablePlayer의 메서드 ForceRelease을(를) 호출합니다.\n(TalviNex.Hangable.HangablePlayer)")]
    public class GEF_TalviNex_Hangable_HangablePlayer_ForceRelease : ActionTask<TalviNex.Hangable.HangablePlayer>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → ForceRelease()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                // Unlike the ObjectGrabber variant, there is no out value to copy back, so success
                // follows the call directly.
                base.agent.ForceRelease();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : ForceRelease()] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Calls Press on the agent's Holdable; with Release, Reset and Setup it forms a group of
    /// one-shot Holdable nodes.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Holdable")]
    [Name("[GEF] Press() (Holdable)")]
    [Description("[자동 생성됨] Holdable의 메서드 Press을(를) 호출합니다.\n(TalviNex.Holdable)")]
    public class GEF_TalviNex_Holdable_Press : ActionTask<TalviNex.Holdable>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → Press()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                base.agent.Press();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : Press()] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Calls Release on the agent's Holdable; the task does not check whether Press ran first.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Holdable")]
    [Name("[GEF] Release() (Holdable)")]
    [Description("[자동 생성됨] Holdable의 메서드 Release을(를) 호출합니다.\n(TalviNex.Holdable)")]
    public class GEF_TalviNex_Holdable_Release : ActionTask<TalviNex.Holdable>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → Release()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                base.agent.Release();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : Release()] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Calls the Holdable component's own Reset method on the agent instance and succeeds once it
    /// returns.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Holdable")]
    [Name("[GEF] Reset() (Holdable)")]
    [Description("[자동 생성됨] Holdable의 메서드 Reset을(를) 호출합니다.\n(TalviNex.Holdable)")]
    public class GEF_TalviNex_Holdable_Reset : ActionTask<TalviNex.Holdable>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → Reset()";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                base.agent.Reset();
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : Reset()] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }

    /// <summary>
    /// Calls Setup on the agent's Holdable with an integer stage value taken from the blackboard.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Holdable")]
    [Name("[GEF] Setup($int) (Holdable)")]
    [Description("[자동 생성됨] Holdable의 메서드 Setup을(를) 호출합니다.\n(TalviNex.Holdable)")]
    public class GEF_TalviNex_Holdable_Setup_int : ActionTask<TalviNex.Holdable>
    {
        /// <summary>
        /// Forwarded without bounds checking; any int, including zero or a negative value, reaches
        /// Setup.
        /// </summary>
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) currentStage")]
        [Tooltip("\'int\' 타입의 인자입니다.")]
        public BBParameter<System.Int32> Arg_currentStage;

        protected override string info
        {
            get
            {
                // Label shows the stage parameter's text form inside the call, e.g. agent →
                // Setup(currentStage).
                return base.agentInfo + " → Setup(" + ((object)Arg_currentStage).ToString() + ")";
            }
        }

        protected override void OnExecute()
        {
            try
            {
                // The stage is copied before the call, so the value passed is the one held when
                // the node executes.
                System.Int32 tempArg_currentStage = Arg_currentStage.value;
                base.agent.Setup(tempArg_currentStage);
                base.EndAction(true);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[GEF : Setup($int)] " + base.agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                base.EndAction(false);
            }
        }
    }
}
