/*
 * Exposes single methods of game components, static UI calls and Unity's Animator as NodeCanvas
 * action tasks that graphs can run. Each class reads its inputs from blackboard parameters and
 * makes one call inside OnExecute. It then writes any out value and return value back to the
 * blackboard and ends the action with success. Agent-typed nodes (ActionTask<T>) call an instance
 * method on the bound component. The plain ActionTask nodes call static methods and need no agent.
 * On an exception the node logs the message and stack trace and ends with failure, so the task
 * finishes inside OnExecute instead of staying in the running state.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

using Object = UnityEngine.Object;

namespace TalviNex.NodeCanvas.Generated
{
	/// <summary>
	/// Category sets where the node appears in the editor's task browser, Name is its label, and
	/// Description is the text shown for it there.
	/// </summary>
	[Category("✫ TalviNex/TalviNex/CircularTimingMiniGameController")]
	[Name("[GEF] Show() (TrowelMiniGameController)")]
	[Description("[자동 생성됨] CircularTimingMiniGameController의 메서드 Show을(를) 호출합니다.\n(TalviNex.CircularTimingMiniGameController)")]
	public class GEF_TalviNex_TrowelMiniGameController_Show : ActionTask<global::TalviNex.CircularTimingMiniGameController>
	{
		/// <summary>
		/// info is the text drawn on the node in the graph; agentInfo names the bound agent, so the
		/// node reads as agent → Show().
		/// </summary>
		protected override string info { get { return agentInfo + " → Show()"; } }

		/// <summary>
		/// OnExecute runs when the task starts, and calling EndAction here completes it in the same
		/// call, so on success the node never spends a frame running.
		/// </summary>
		protected override void OnExecute()
		{
			try
			{
				// The generic base types agent as CircularTimingMiniGameController and resolves it
				// before OnExecute, so the call needs no cast or lookup.
				agent.Show();

				// Success is reported only after Show returns; an exception skips this line and
				// goes to the catch.
				EndAction(true);
			}
			catch (Exception ex)
			{
				// The log line carries the exception's message and stack trace so the failing node
				// can be found from the console.
				Debug.LogError($"[GEF : Show()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				// Ending with false gives the graph a failure result it can branch on, rather than
				// leaving the task running.
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/CircularTimingMiniGameController")]
	[Name("[GEF] StartMiniGame() (TrowelMiniGameController)")]
	[Description("[자동 생성됨] CircularTimingMiniGameController의 메서드 StartMiniGame을(를) 호출합니다.\n(TalviNex.CircularTimingMiniGameController)")]
	public class GEF_TalviNex_TrowelMiniGameController_StartMiniGame : ActionTask<global::TalviNex.CircularTimingMiniGameController>
	{
		protected override string info { get { return agentInfo + " → StartMiniGame()"; } }

		protected override void OnExecute()
		{
			try
			{
				// The shape is the same as the Show node: one instance call, then success. This
				// node does not check whether Show ran before it, so graphs must order the two
				// nodes themselves.
				agent.StartMiniGame();

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : StartMiniGame()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/UIManager")]
	[Name("[GEF] IsAnyUIOpened(out $string) (UIManager)")]
	[Description("[자동 생성됨] UIManager의 메서드 IsAnyUIOpened을(를) 호출합니다.\n(TalviNex.UIManager)")]
	public class GEF_TalviNex_UIManager_IsAnyUIOpened_out_string : ActionTask
	{
		/// <summary>
		/// Out_uiPath receives the method's out argument; in the editor labels ▲ marks values the
		/// node writes and ▼ marks values it reads.
		/// </summary>
		[ParadoxNotion.Design.Header("출력")]
		[Name("(▲) uiPath")]
		[Tooltip("'string' 타입의 인자입니다.")]
		public BBParameter<string> Out_uiPath;

		/// <summary>
		/// ReturnTarget stores the bool result, so a later condition in the graph can test whether
		/// any UI was open.
		/// </summary>
		[Name("(▲) 반환 값")]
		[Tooltip("('bool' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		public BBParameter<bool> ReturnTarget;

		/// <summary>
		/// Both output parameters are listed in info, so the node shows which blackboard variables
		/// it writes.
		/// </summary>
		protected override string info { get { return "UIManager.IsAnyUIOpened(" + this.Out_uiPath + ") → " + this.ReturnTarget; } }

		protected override void OnExecute()
		{
			try
			{
				// C# requires the callee to assign an out argument before returning normally, so
				// outParam holds a value whenever the next lines run.
				var _returnValue = global::TalviNex.UIManager.IsAnyUIOpened(out string outParam);

				// Both writes happen only after the call returns, so if it throws, neither
				// blackboard variable is touched and both keep their earlier values.
				Out_uiPath.value = outParam;
				ReturnTarget.value = _returnValue;

				EndAction(true);
			}
			catch (Exception ex)
			{
				// This node has no agent type, so the message reads this.agent.name only when an
				// agent is bound; the log line and EndAction(false) are always reached.
				Debug.LogError($"[GEF : IsAnyUIOpened(out $string)] {(this.agent != null ? this.agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/UIManager")]
	[Name("[GEF] IsUIOpened($string, out $string) (UIManager)")]
	[Description("[자동 생성됨] UIManager의 메서드 IsUIOpened을(를) 호출합니다.\n(TalviNex.UIManager)")]
	public class GEF_TalviNex_UIManager_IsUIOpened_string_out_string : ActionTask
	{
		/// <summary>
		/// Arg_rootUIID is read at execution time, so UIManager receives whatever the blackboard
		/// holds at that moment.
		/// </summary>
		[ParadoxNotion.Design.Header("입력")]
		[Name("(▼) rootUIID")]
		[Tooltip("'string' 타입의 인자입니다.")]
		public BBParameter<string> Arg_rootUIID;

		[ParadoxNotion.Design.Header("출력")]
		[Name("(▲) uiPath")]
		[Tooltip("'string' 타입의 인자입니다.")]
		public BBParameter<string> Out_uiPath;

		[Name("(▲) 반환 값")]
		[Tooltip("('bool' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		public BBParameter<bool> ReturnTarget;

		protected override string info { get { return "UIManager.IsUIOpened(" + this.Arg_rootUIID + ", " + this.Out_uiPath + ") → " + this.ReturnTarget; } }

		protected override void OnExecute()
		{
			try
			{
				// The input goes to UIManager straight from .value; a null or empty id is passed
				// through unchanged.
				var _returnValue = global::TalviNex.UIManager.IsUIOpened(Arg_rootUIID.value, out string outParam);

				// The path is written before the bool, and both are set before EndAction, so a
				// node that runs next sees both new values together.
				Out_uiPath.value = outParam;
				ReturnTarget.value = _returnValue;

				EndAction(true);
			}
			catch (Exception ex)
			{
				// Same as the other static nodes: the log reads this.agent.name only when an
				// agent is bound, since no agent type is declared.
				Debug.LogError($"[GEF : IsUIOpened($string, out $string)] {(this.agent != null ? this.agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/UI/PotionSelector/ViewModels/PotionSelectorUIViewModel")]
	[Name("[GEF] PotionSelector_FinishTutorial() (PotionSelectorUIViewModel)")]
	[Description("[자동 생성됨] PotionSelectorUIViewModel의 메서드 PotionSelector_FinishTutorial을(를) 호출합니다.\n(TalviNex.UI.PotionSelector.ViewModels.PotionSelectorUIViewModel)")]
	public class GEF_TalviNex_UI_PotionSelector_ViewModels_PotionSelectorUIViewModel_PotionSelector_FinishTutorial : ActionTask
	{
		/// <summary>
		/// info has no agentInfo part because the call is static and uses no agent.
		/// </summary>
		protected override string info { get { return "PotionSelectorUIViewModel.PotionSelector_FinishTutorial()"; } }

		protected override void OnExecute()
		{
			try
			{
				// The static call takes no arguments and returns nothing, so success is reported
				// whenever it returns without throwing.
				global::TalviNex.UI.PotionSelector.ViewModels.PotionSelectorUIViewModel.PotionSelector_FinishTutorial();

				EndAction(true);
			}
			catch (Exception ex)
			{
				// The static call needs no agent, so this log line reads this.agent.name only
				// when one is bound.
				Debug.LogError($"[GEF : PotionSelector_FinishTutorial()] {(this.agent != null ? this.agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/UI/PotionSelector/ViewModels/PotionSelectorUIViewModel")]
	[Name("[GEF] PotionSelector_StartTutorial($ItemDefinition) (PotionSelectorUIViewModel)")]
	[Description("[자동 생성됨] PotionSelectorUIViewModel의 메서드 PotionSelector_StartTutorial을(를) 호출합니다.\n(TalviNex.UI.PotionSelector.ViewModels.PotionSelectorUIViewModel)")]
	public class GEF_TalviNex_UI_PotionSelector_ViewModels_PotionSelectorUIViewModel_PotionSelector_StartTutorial_ItemDefinition : ActionTask
	{
		/// <summary>
		/// Arg_tutorialPotion holds an Opsive Ultimate Inventory System ItemDefinition taken from
		/// the blackboard.
		/// </summary>
		[ParadoxNotion.Design.Header("입력")]
		[Name("(▼) tutorialPotion")]
		[Tooltip("'ItemDefinition' 타입의 인자입니다.")]
		public BBParameter<global::Opsive.UltimateInventorySystem.Core.ItemDefinition> Arg_tutorialPotion;

		protected override string info { get { return "PotionSelectorUIViewModel.PotionSelector_StartTutorial(" + this.Arg_tutorialPotion + ")"; } }

		protected override void OnExecute()
		{
			try
			{
				// The value is passed inline, without the local copy the agent-typed nodes use; it
				// is still read once, so the effect is the same.
				global::TalviNex.UI.PotionSelector.ViewModels.PotionSelectorUIViewModel.PotionSelector_StartTutorial(Arg_tutorialPotion.value);

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : PotionSelector_StartTutorial($ItemDefinition)] {(this.agent != null ? this.agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/Utility/Selector/NearestAdjustingTargetSelector")]
	[Name("[GEF] Select() (NearestAdjustingTargetSelector)")]
	[Description("[자동 생성됨] NearestAdjustingTargetSelector의 메서드 Select을(를) 호출합니다.\n(TalviNex.Utility.Selector.NearestAdjustingTargetSelector)")]
	public class GEF_TalviNex_Utility_Selector_NearestAdjustingTargetSelector_Select : ActionTask<global::TalviNex.Utility.Selector.NearestAdjustingTargetSelector>
	{
		/// <summary>
		/// ReturnTarget receives whatever Select returns, including a default value, and the node
		/// still ends with success.
		/// </summary>
		[Name("(▲) 반환 값")]
		[Tooltip("('AdjustingTarget' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		public BBParameter<global::TalviNex.AdjustingTarget> ReturnTarget;

		protected override string info { get { return agentInfo + " → Select() → " + this.ReturnTarget; } }

		protected override void OnExecute()
		{
			try
			{
				// The agent is cast to MonoSelector<AdjustingTarget> and Select is resolved as a
				// member of that type. If the runtime agent does not convert, the
				// InvalidCastException lands in the catch and the node fails.
				var _returnValue = ((global::TalviNex.Utility.Selector.MonoSelector<global::TalviNex.AdjustingTarget>)agent).Select();

				ReturnTarget.value = _returnValue;

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : Select()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/Utility/Selector/VectorSelector")]
	[Name("[GEF] Select() (VectorSelector)")]
	[Description("[자동 생성됨] VectorSelector의 메서드 Select을(를) 호출합니다.\n(TalviNex.Utility.Selector.VectorSelector)")]
	public class GEF_TalviNex_Utility_Selector_VectorSelector_Select : ActionTask<global::TalviNex.Utility.Selector.VectorSelector>
	{
		/// <summary>
		/// Vector3 is a value type, so ReturnTarget gets a copy of the selected point, and later
		/// changes to the variable do not reach the selector.
		/// </summary>
		[Name("(▲) 반환 값")]
		[Tooltip("('Vector3' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		public BBParameter<global::UnityEngine.Vector3> ReturnTarget;

		protected override string info { get { return agentInfo + " → Select() → " + this.ReturnTarget; } }

		protected override void OnExecute()
		{
			try
			{
				// This node follows the same pattern as the AdjustingTarget selector, but with
				// MonoSelector<Vector3> as the cast target.
				var _returnValue = ((global::TalviNex.Utility.Selector.MonoSelector<global::UnityEngine.Vector3>)agent).Select();

				ReturnTarget.value = _returnValue;

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : Select()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/VehicleDriver")]
	[Name("[GEF] Dismount() (VehicleDriver)")]
	[Description("[자동 생성됨] VehicleDriver의 메서드 Dismount을(를) 호출합니다.\n(TalviNex.VehicleDriver)")]
	public class GEF_TalviNex_VehicleDriver_Dismount : ActionTask<global::TalviNex.VehicleDriver>
	{
		protected override string info { get { return agentInfo + " → Dismount()"; } }

		protected override void OnExecute()
		{
			try
			{
				// Dismount takes no input and returns nothing, so the node's only output is its
				// success or failure status.
				agent.Dismount();

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : Dismount()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/VehicleDriver")]
	[Name("[GEF] Mount($Vector2) (VehicleDriver)")]
	[Description("[자동 생성됨] VehicleDriver의 메서드 Mount을(를) 호출합니다.\n(TalviNex.VehicleDriver)")]
	public class GEF_TalviNex_VehicleDriver_Mount_Vector2 : ActionTask<global::TalviNex.VehicleDriver>
	{
		/// <summary>
		/// initialDirection is a Vector2; if the parameter is unbound, its value is
		/// default(Vector2), which is (0, 0).
		/// </summary>
		[ParadoxNotion.Design.Header("입력")]
		[Name("(▼) initialDirection")]
		[Tooltip("'Vector2' 타입의 인자입니다.")]
		public BBParameter<global::UnityEngine.Vector2> Arg_initialDirection;

		[Name("(▲) 반환 값")]
		[Tooltip("('VehicleController' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		public BBParameter<global::TalviNex.VehicleController> ReturnTarget;

		protected override string info { get { return agentInfo + " → Mount(" + this.Arg_initialDirection + ") → " + this.ReturnTarget; } }

		protected override void OnExecute()
		{
			try
			{
				// The argument is copied into a local before the call, so Mount works with the
				// value from this moment.
				var _param1 = Arg_initialDirection.value;

				// The VehicleController returned by Mount is stored in ReturnTarget, so later
				// nodes can use it without looking it up again.
				var _returnValue = agent.Mount(_param1);

				ReturnTarget.value = _returnValue;

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : Mount($Vector2)] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/VisualControl/ProgressiveSwitcher")]
	[Name("[GEF] TurnOff() (ProgressiveSwitcher)")]
	[Description("[자동 생성됨] ProgressiveSwitcher의 메서드 TurnOff을(를) 호출합니다.\n(TalviNex.VisualControl.ProgressiveSwitcher)")]
	public class GEF_TalviNex_VisualControl_ProgressiveSwitcher_TurnOff : ActionTask<global::TalviNex.VisualControl.ProgressiveSwitcher>
	{
		protected override string info { get { return agentInfo + " → TurnOff()"; } }

		protected override void OnExecute()
		{
			try
			{
				// The node does not wait on the component after the call returns; success is
				// reported at once, so the next node runs immediately.
				agent.TurnOff();

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : TurnOff()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/VisualControl/ProgressiveSwitcher")]
	[Name("[GEF] TurnOffLightImmediately() (ProgressiveSwitcher)")]
	[Description("[자동 생성됨] ProgressiveSwitcher의 메서드 TurnOffLightImmediately을(를) 호출합니다.\n(TalviNex.VisualControl.ProgressiveSwitcher)")]
	public class GEF_TalviNex_VisualControl_ProgressiveSwitcher_TurnOffLightImmediately : ActionTask<global::TalviNex.VisualControl.ProgressiveSwitcher>
	{
		protected override string info { get { return agentInfo + " → TurnOffLightImmediately()"; } }

		protected override void OnExecute()
		{
			try
			{
				// As with TurnOff, this is a single call with no arguments, and the node adds no
				// logic of its own around it.
				agent.TurnOffLightImmediately();

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : TurnOffLightImmediately()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/VisualControl/ProgressiveSwitcher")]
	[Name("[GEF] TurnOn() (ProgressiveSwitcher)")]
	[Description("[자동 생성됨] ProgressiveSwitcher의 메서드 TurnOn을(를) 호출합니다.\n(TalviNex.VisualControl.ProgressiveSwitcher)")]
	public class GEF_TalviNex_VisualControl_ProgressiveSwitcher_TurnOn : ActionTask<global::TalviNex.VisualControl.ProgressiveSwitcher>
	{
		protected override string info { get { return agentInfo + " → TurnOn()"; } }

		protected override void OnExecute()
		{
			try
			{
				// The call is made and success is reported as soon as it returns, with nothing
				// awaited afterward.
				agent.TurnOn();

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : TurnOn()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/VisualControl/ProgressiveSwitcher")]
	[Name("[GEF] TurnOnLightImmediately() (ProgressiveSwitcher)")]
	[Description("[자동 생성됨] ProgressiveSwitcher의 메서드 TurnOnLightImmediately을(를) 호출합니다.\n(TalviNex.VisualControl.ProgressiveSwitcher)")]
	public class GEF_TalviNex_VisualControl_ProgressiveSwitcher_TurnOnLightImmediately : ActionTask<global::TalviNex.VisualControl.ProgressiveSwitcher>
	{
		protected override string info { get { return agentInfo + " → TurnOnLightImmediately()"; } }

		protected override void OnExecute()
		{
			try
			{
				// This node follows the same pattern as the other ProgressiveSwitcher nodes: one
				// call, then success, or failure on an exception.
				agent.TurnOnLightImmediately();

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : TurnOnLightImmediately()] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/TalviNex/WeightBasedHangableAnchor")]
	[Name("[GEF] SetPositionImmediately($IWeightObject) (WeightBasedHangableAnchor)")]
	[Description("[자동 생성됨] WeightBasedHangableAnchor의 메서드 SetPositionImmediately을(를) 호출합니다.\n(TalviNex.WeightBasedHangableAnchor)")]
	public class GEF_TalviNex_WeightBasedHangableAnchor_SetPositionImmediately_IWeightObject : ActionTask<global::TalviNex.WeightBasedHangableAnchor>
	{
		/// <summary>
		/// Arg_weightObject is typed to the IWeightObject interface, so the bound blackboard
		/// variable must hold an object that implements it.
		/// </summary>
		[ParadoxNotion.Design.Header("입력")]
		[Name("(▼) weightObject")]
		[Tooltip("'IWeightObject' 타입의 인자입니다.")]
		public BBParameter<global::TalviNex.Hangable.IWeightObject> Arg_weightObject;

		protected override string info { get { return agentInfo + " → SetPositionImmediately(" + this.Arg_weightObject + ")"; } }

		protected override void OnExecute()
		{
			try
			{
				var _param1 = Arg_weightObject.value;

				// The weight object is passed as read; an unbound parameter passes null, the
				// default for an interface type.
				agent.SetPositionImmediately(_param1);

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : SetPositionImmediately($IWeightObject)] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/UnityEngine/Animator")]
	[Name("[GEF] GetFloat($string) (Animator)")]
	[Description("[자동 생성됨] Animator의 메서드 GetFloat을(를) 호출합니다.\n(UnityEngine.Animator)")]
	public class GEF_UnityEngine_Animator_GetFloat_string : ActionTask<global::UnityEngine.Animator>
	{
		/// <summary>
		/// Arg_name is the name of the Animator parameter to read.
		/// </summary>
		[ParadoxNotion.Design.Header("입력")]
		[Name("(▼) name")]
		[Tooltip("'string' 타입의 인자입니다.")]
		public BBParameter<string> Arg_name;

		[Name("(▲) 반환 값")]
		[Tooltip("('float' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		public BBParameter<float> ReturnTarget;

		protected override string info { get { return agentInfo + " → GetFloat(" + this.Arg_name + ") → " + this.ReturnTarget; } }

		protected override void OnExecute()
		{
			try
			{
				var _param1 = Arg_name.value;

				var _returnValue = agent.GetFloat(_param1);

				// ReturnTarget gets the float as it was at execution time and is not refreshed on
				// later frames.
				ReturnTarget.value = _returnValue;

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : GetFloat($string)] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/UnityEngine/Animator")]
	[Name("[GEF] Play($string, $int, $float) (Animator)")]
	[Description("[자동 생성됨] Animator의 메서드 Play을(를) 호출합니다.\n(UnityEngine.Animator)")]
	public class GEF_UnityEngine_Animator_Play_string_int_float : ActionTask<global::UnityEngine.Animator>
	{
		[ParadoxNotion.Design.Header("입력")]
		[Name("(▼) stateName")]
		[Tooltip("'string' 타입의 인자입니다.")]
		public BBParameter<string> Arg_stateName;

		[Name("(▼) layer")]
		[Tooltip("'int' 타입의 인자입니다.")]
		public BBParameter<int> Arg_layer;

		[Name("(▼) normalizedTime")]
		[Tooltip("'float' 타입의 인자입니다.")]
		public BBParameter<float> Arg_normalizedTime;

		protected override string info { get { return agentInfo + " → Play(" + this.Arg_stateName + ", " + this.Arg_layer + ", " + this.Arg_normalizedTime + ")"; } }

		protected override void OnExecute()
		{
			try
			{
				// All three inputs are read into locals before Play. For example, stateName "Run",
				// layer 0 and normalizedTime 0.5 become Play("Run", 0, 0.5f), which starts that
				// state halfway through. Unbound parameters give null, 0 and 0.
				var _param1 = Arg_stateName.value;
				var _param2 = Arg_layer.value;
				var _param3 = Arg_normalizedTime.value;

				agent.Play(_param1, _param2, _param3);

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : Play($string, $int, $float)] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}

	[Category("✫ TalviNex/UnityEngine/Animator")]
	[Name("[GEF] SetBool($string, $bool) (Animator)")]
	[Description("[자동 생성됨] Animator의 메서드 SetBool을(를) 호출합니다.\n(UnityEngine.Animator)")]
	public class GEF_UnityEngine_Animator_SetBool_string_bool : ActionTask<global::UnityEngine.Animator>
	{
		[ParadoxNotion.Design.Header("입력")]
		[Name("(▼) name")]
		[Tooltip("'string' 타입의 인자입니다.")]
		public BBParameter<string> Arg_name;

		/// <summary>
		/// Arg_value is the bool written to the Animator parameter named by Arg_name.
		/// </summary>
		[Name("(▼) value")]
		[Tooltip("'bool' 타입의 인자입니다.")]
		public BBParameter<bool> Arg_value;

		protected override string info { get { return agentInfo + " → SetBool(" + this.Arg_name + ", " + this.Arg_value + ")"; } }

		protected override void OnExecute()
		{
			try
			{
				var _param1 = Arg_name.value;
				var _param2 = Arg_value.value;

				// SetBool is applied once and the node ends with success right away; the parameter
				// keeps that value until something else changes it.
				agent.SetBool(_param1, _param2);

				EndAction(true);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[GEF : SetBool($string, $bool)] {this.agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}
	}
}
