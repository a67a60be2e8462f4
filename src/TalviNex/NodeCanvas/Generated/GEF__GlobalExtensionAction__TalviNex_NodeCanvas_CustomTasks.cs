/*
 * Exposes single methods of TalviNex components to NodeCanvas graphs as action nodes, with one
 * class for each method overload. Each class holds its arguments as blackboard parameters. Its
 * OnExecute reads those values, calls the method on the agent component, and ends the action
 * within the same call: success when the call returns, failure after logging when anything throws.
 * GetDirectionVector is the one class that calls a static method instead of an agent method. The
 * classes share no state; the only data passed between nodes goes through blackboard variables,
 * such as the Vector2 that GetDirectionVector writes to its return target. The Category, Name and
 * Description attributes decide where and how each node is listed in the editor.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using HeaderAttribute = ParadoxNotion.Design.HeaderAttribute;
using TooltipAttribute = UnityEngine.TooltipAttribute;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// ActionTask&lt;Interactor&gt; ties this node to an Interactor component on the graph agent,
    /// and that component is the agent used below. The Name shows each argument type after a $ sign
    /// and the component type in brackets, and every class in this file follows that pattern.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/Interaction/Interactor")]
    [Name("[GEF] Interact($Interactable) (Interactor)")]
    [Description("[자동 생성됨] Interactor의 메서드 Interact을(를) 호출합니다.\n(TalviNex.Interaction.Interactor)")]
    public class GEF_TalviNex_Interaction_Interactor_Interact_Interactable : ActionTask<TalviNex.Interaction.Interactor>
    {
        /// <summary>
        /// Header opens the input group in the inspector, and the downward arrow marks a value that
        /// is read from the blackboard, not written to it. The field can hold either a constant or
        /// a link to a blackboard variable, and both are resolved through .value at execution.
        /// </summary>
        [Header("입력"), Name("(▼) target"), Tooltip("'Interactable' 타입의 인자입니다.")]
        public BBParameter<TalviNex.Interaction.Interactable> Arg_target;

        /// <summary>
        /// This is the caption shown on the node in the graph editor. Interpolating a BBParameter
        /// prints its display text, such as a linked variable name, not the value it will hold at
        /// run time.
        /// </summary>
        protected override string info => $"{agentInfo} → Interact({Arg_target})";

        /// <summary>
        /// Runs when the node is entered and ends the action before returning, so the node is never
        /// left running across frames. If Interact starts something that lasts longer, the graph
        /// moves on without waiting for it.
        /// </summary>
        protected override void OnExecute()
        {
            try
            {
                // The blackboard value is read inside the try, so a failing read is also logged
                // and reported as failure rather than left to escape the graph. A null target is
                // passed through unchanged.
                var __result_local__ = Arg_target.value;
                // Any exception from Interact goes to the catch below, so EndAction(true) is
                // reached only when the call returns normally.
                agent.Interact(__result_local__);
                // EndAction must be reached on every path, or the node would stay running. Each
                // return right after it keeps the two outcomes separate.
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                // The exception is swallowed here. The graph only sees a failed node, so the
                // message and stack trace in this log are the only record of the cause.
                Debug.LogError($"[GEF : Interact($Interactable)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                // Reports failure to the graph. The node keeps no state of its own, so a later run
                // starts over with fresh blackboard reads.
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Wraps the Drop overload that takes a GameObject and a string. Four classes target
    /// ItemDropper, one for each overload. C# picks the overload from the static types of the
    /// locals, so these field types must match the Drop signature they are meant to reach.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/ItemDropper")]
    [Name("[GEF] Drop($GameObject, $string) (ItemDropper)")]
    [Description("[자동 생성됨] ItemDropper의 메서드 Drop을(를) 호출합니다.\n(TalviNex.ItemDropper)")]
    public class GEF_TalviNex_ItemDropper_Drop_GameObject_string : ActionTask<TalviNex.ItemDropper>
    {
        /// <summary>
        /// Only the first field in a group carries Header, so label below is listed under the same
        /// input heading.
        /// </summary>
        [Header("입력"), Name("(▼) interactor"), Tooltip("'GameObject' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.GameObject> Arg_interactor;
        [Name("(▼) label"), Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_label;

        /// <summary>
        /// Shows both bound parameters in call order, so two Drop nodes on one graph can be told
        /// apart by their captions.
        /// </summary>
        protected override string info => $"{agentInfo} → Drop({Arg_interactor}, {Arg_label})";

        protected override void OnExecute()
        {
            try
            {
                // Both values are read before the call, in declaration order, and handed over
                // exactly as bound on the blackboard.
                var __arg1_local__ = Arg_interactor.value;
                var __arg2_local__ = Arg_label.value;
                // Drop receives the values as they stood when they were read. A null interactor or
                // a null or empty label is not checked here and goes straight to Drop.
                agent.Drop(__arg1_local__, __arg2_local__);
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                // The bracketed tag repeats the node Name, which ties a log line to this overload
                // when several Drop nodes share a graph.
                Debug.LogError($"[GEF : Drop($GameObject, $string)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Drop overload that takes only a count. The count is passed as a plain int, so zero or
    /// negative values reach Drop unchanged; this node enforces no range.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/ItemDropper")]
    [Name("[GEF] Drop($int) (ItemDropper)")]
    [Description("[자동 생성됨] ItemDropper의 메서드 Drop을(를) 호출합니다.\n(TalviNex.ItemDropper)")]
    public class GEF_TalviNex_ItemDropper_Drop_int : ActionTask<TalviNex.ItemDropper>
    {
        /// <summary>
        /// When not linked to a variable, this parameter supplies the constant set in the
        /// inspector.
        /// </summary>
        [Header("입력"), Name("(▼) count"), Tooltip("'int' 타입의 인자입니다.")]
        public BBParameter<System.Int32> Arg_count;

        protected override string info => $"{agentInfo} → Drop({Arg_count})";

        protected override void OnExecute()
        {
            try
            {
                var __arg1_local__ = Arg_count.value;
                // The single-int overload is chosen at compile time from the type of the local,
                // not from the blackboard at run time.
                agent.Drop(__arg1_local__);
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Drop($int)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Same method with count first and interactor second. The values are read in parameter order,
    /// count then interactor, before the call.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/ItemDropper")]
    [Name("[GEF] Drop($int, $GameObject) (ItemDropper)")]
    [Description("[자동 생성됨] ItemDropper의 메서드 Drop을(를) 호출합니다.\n(TalviNex.ItemDropper)")]
    public class GEF_TalviNex_ItemDropper_Drop_int_GameObject : ActionTask<TalviNex.ItemDropper>
    {
        [Header("입력"), Name("(▼) count"), Tooltip("'int' 타입의 인자입니다.")]
        public BBParameter<System.Int32> Arg_count;
        [Name("(▼) interactor"), Tooltip("'GameObject' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.GameObject> Arg_interactor;

        /// <summary>
        /// The caption lists count before interactor, matching the argument order of this overload.
        /// </summary>
        protected override string info => $"{agentInfo} → Drop({Arg_count}, {Arg_interactor})";

        protected override void OnExecute()
        {
            try
            {
                var __arg1_local__ = Arg_count.value;
                var __arg2_local__ = Arg_interactor.value;
                // A null interactor is passed on as is; whether Drop accepts it is up to Drop.
                agent.Drop(__arg1_local__, __arg2_local__);
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Drop($int, $GameObject)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// The three-argument overload, which also names what to drop through an ItemDefinition from
    /// Ultimate Inventory System.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/ItemDropper")]
    [Name("[GEF] Drop($ItemDefinition, $int, $GameObject) (ItemDropper)")]
    [Description("[자동 생성됨] ItemDropper의 메서드 Drop을(를) 호출합니다.\n(TalviNex.ItemDropper)")]
    public class GEF_TalviNex_ItemDropper_Drop_ItemDefinition_int_GameObject : ActionTask<TalviNex.ItemDropper>
    {
        /// <summary>
        /// ItemDefinition is a class type, so an unset parameter arrives at Drop as null with no
        /// check here.
        /// </summary>
        [Header("입력"), Name("(▼) itemDefinition"), Tooltip("'ItemDefinition' 타입의 인자입니다.")]
        public BBParameter<Opsive.UltimateInventorySystem.Core.ItemDefinition> Arg_itemDefinition;
        [Name("(▼) count"), Tooltip("'int' 타입의 인자입니다.")]
        public BBParameter<System.Int32> Arg_count;
        [Name("(▼) interactor"), Tooltip("'GameObject' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.GameObject> Arg_interactor;

        protected override string info => $"{agentInfo} → Drop({Arg_itemDefinition}, {Arg_count}, {Arg_interactor})";

        protected override void OnExecute()
        {
            try
            {
                var __arg1_local__ = Arg_itemDefinition.value;
                var __arg2_local__ = Arg_count.value;
                var __arg3_local__ = Arg_interactor.value;
                // If Drop throws partway through, failure is reported, but changes Drop already
                // made are not undone by this node.
                agent.Drop(__arg1_local__, __arg2_local__, __arg3_local__);
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Drop($ItemDefinition, $int, $GameObject)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Parameterless wrapper with no fields, so there is nothing to bind in the inspector. The node
    /// only needs an InteractablePlatformArea component on the agent.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/InteractablePlatformArea")]
    [Name("[GEF] ExitPlatformArea() (InteractablePlatformArea)")]
    [Description("[자동 생성됨] InteractablePlatformArea의 메서드 ExitPlatformArea을(를) 호출합니다.\n(TalviNex.InteractablePlatformArea)")]
    public class GEF_TalviNex_InteractablePlatformArea_ExitPlatformArea : ActionTask<TalviNex.InteractablePlatformArea>
    {
        protected override string info => $"{agentInfo} → ExitPlatformArea()";

        protected override void OnExecute()
        {
            try
            {
                // Success means only that ExitPlatformArea returned without throwing. The node
                // does not inspect any state afterwards.
                agent.ExitPlatformArea();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : ExitPlatformArea()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Hands an ItemInfo from the blackboard to HoldItem on the agent's HoldingItemInputController.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/HoldingItemInputController")]
    [Name("[GEF] HoldItem($ItemInfo) (HoldingItemInputController)")]
    [Description("[자동 생성됨] HoldingItemInputController의 메서드 HoldItem을(를) 호출합니다.\n(TalviNex.HoldingItemInputController)")]
    public class GEF_TalviNex_HoldingItemInputController_HoldItem_ItemInfo : ActionTask<TalviNex.HoldingItemInputController>
    {
        [Header("입력"), Name("(▼) itemInfo"), Tooltip("'ItemInfo' 타입의 인자입니다.")]
        public BBParameter<Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo> Arg_itemInfo;

        protected override string info => $"{agentInfo} → HoldItem({Arg_itemInfo})";

        protected override void OnExecute()
        {
            try
            {
                // The ItemInfo is read once here, so later blackboard changes do not affect this
                // call.
                var __arg1_local__ = Arg_itemInfo.value;
                agent.HoldItem(__arg1_local__);
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : HoldItem($ItemInfo)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Wraps CancelItemActionIfAvailable with no arguments.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/HoldingItemInputController")]
    [Name("[GEF] CancelItemActionIfAvailable() (HoldingItemInputController)")]
    [Description("[자동 생성됨] HoldingItemInputController의 메서드 CancelItemActionIfAvailable을(를) 호출합니다.\n(TalviNex.HoldingItemInputController)")]
    public class GEF_TalviNex_HoldingItemInputController_CancelItemActionIfAvailable : ActionTask<TalviNex.HoldingItemInputController>
    {
        protected override string info => $"{agentInfo} → CancelItemActionIfAvailable()";

        protected override void OnExecute()
        {
            try
            {
                // Whether anything is actually cancelled is decided inside the method. This node
                // reports success whenever the call returns, whether or not there was an action to
                // cancel.
                agent.CancelItemActionIfAvailable();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : CancelItemActionIfAvailable()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Calls Drink on the same HoldingItemInputController component that the other HoldItem-related
    /// nodes here use.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/HoldingItemInputController")]
    [Name("[GEF] Drink() (HoldingItemInputController)")]
    [Description("[자동 생성됨] HoldingItemInputController의 메서드 Drink을(를) 호출합니다.\n(TalviNex.HoldingItemInputController)")]
    public class GEF_TalviNex_HoldingItemInputController_Drink : ActionTask<TalviNex.HoldingItemInputController>
    {
        protected override string info => $"{agentInfo} → Drink()";

        protected override void OnExecute()
        {
            try
            {
                agent.Drink();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Drink()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Wraps PlayDrinkItemAnimation with no arguments.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/HoldingItemInputController")]
    [Name("[GEF] PlayDrinkItemAnimation() (HoldingItemInputController)")]
    [Description("[자동 생성됨] HoldingItemInputController의 메서드 PlayDrinkItemAnimation을(를) 호출합니다.\n(TalviNex.HoldingItemInputController)")]
    public class GEF_TalviNex_HoldingItemInputController_PlayDrinkItemAnimation : ActionTask<TalviNex.HoldingItemInputController>
    {
        protected override string info => $"{agentInfo} → PlayDrinkItemAnimation()";

        protected override void OnExecute()
        {
            try
            {
                // The node succeeds as soon as this call returns, so it does not wait for any
                // animation to play out. A node that follows it in a sequence runs right away.
                agent.PlayDrinkItemAnimation();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : PlayDrinkItemAnimation()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Wraps SetHoldItemToNullAndSetActionMapToPlaying as one node, so both steps the method name
    /// lists happen in a single graph step.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/HoldingItemInputController")]
    [Name("[GEF] SetHoldItemToNullAndSetActionMapToPlaying() (HoldingItemInputController)")]
    [Description("[자동 생성됨] HoldingItemInputController의 메서드 SetHoldItemToNullAndSetActionMapToPlaying을(를) 호출합니다.\n(TalviNex.HoldingItemInputController)")]
    public class GEF_TalviNex_HoldingItemInputController_SetHoldItemToNullAndSetActionMapToPlaying : ActionTask<TalviNex.HoldingItemInputController>
    {
        protected override string info => $"{agentInfo} → SetHoldItemToNullAndSetActionMapToPlaying()";

        protected override void OnExecute()
        {
            try
            {
                agent.SetHoldItemToNullAndSetActionMapToPlaying();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : SetHoldItemToNullAndSetActionMapToPlaying()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    [Category("✫ TalviNex/TalviNex/HoldingItemInputController")]
    [Name("[GEF] Throw($float) (HoldingItemInputController)")]
    [Description("[자동 생성됨] HoldingItemInputController의 메서드 Throw을(를) 호출합니다.\n(TalviNex.HoldingItemInputController)")]
    public class GEF_TalviNex_HoldingItemInputController_Throw_float : ActionTask<TalviNex.HoldingItemInputController>
    {
        /// <summary>
        /// A float passed to Throw with no bounds check here, so zero, negative or very large
        /// values all reach the method.
        /// </summary>
        [Header("입력"), Name("(▼) time"), Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<System.Single> Arg_time;

        protected override string info => $"{agentInfo} → Throw({Arg_time})";

        protected override void OnExecute()
        {
            try
            {
                // The time value is read once, at execution, so a blackboard value that changes
                // later does not affect this throw.
                var __arg1_local__ = Arg_time.value;
                agent.Throw(__arg1_local__);
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Throw($float)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// The agent type is HoldingItemVisualController, a separate component from
    /// HoldingItemInputController. A graph using both kinds of node needs both components on its
    /// agent.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/HoldingItemVisualController")]
    [Name("[GEF] DisableHoldingItemUI() (HoldingItemVisualController)")]
    [Description("[자동 생성됨] HoldingItemVisualController의 메서드 DisableHoldingItemUI을(를) 호출합니다.\n(TalviNex.HoldingItemVisualController)")]
    public class GEF_TalviNex_HoldingItemVisualController_DisableHoldingItemUI : ActionTask<TalviNex.HoldingItemVisualController>
    {
        protected override string info => $"{agentInfo} → DisableHoldingItemUI()";

        protected override void OnExecute()
        {
            try
            {
                // No arguments are needed; the call acts only on the agent component.
                agent.DisableHoldingItemUI();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : DisableHoldingItemUI()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Lets a graph call the gate's Interactable_OnInteract directly, with an interactor and label
    /// it chooses. It takes the same GameObject and string pair as the two-argument Drop overload.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/MonoGate")]
    [Name("[GEF] Interactable_OnInteract($GameObject, $string) (MonoGate)")]
    [Description("[자동 생성됨] MonoGate의 메서드 Interactable_OnInteract을(를) 호출합니다.\n(TalviNex.MonoGate)")]
    public class GEF_TalviNex_MonoGate_Interactable_OnInteract_GameObject_string : ActionTask<TalviNex.MonoGate>
    {
        [Header("입력"), Name("(▼) interactor"), Tooltip("'GameObject' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.GameObject> Arg_interactor;
        [Name("(▼) label"), Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<System.String> Arg_label;

        protected override string info => $"{agentInfo} → Interactable_OnInteract({Arg_interactor}, {Arg_label})";

        protected override void OnExecute()
        {
            try
            {
                var __arg1_local__ = Arg_interactor.value;
                var __arg2_local__ = Arg_label.value;
                // Both values were read just above in parameter order, and neither is checked for
                // null before the call.
                agent.Interactable_OnInteract(__arg1_local__, __arg2_local__);
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Interactable_OnInteract($GameObject, $string)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Separate node from DisappearWithoutDestroyObject below; the two differ only in which method
    /// they call on NewSpawnedObject.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/NewSpawnedObject")]
    [Name("[GEF] Disappear() (NewSpawnedObject)")]
    [Description("[자동 생성됨] NewSpawnedObject의 메서드 Disappear을(를) 호출합니다.\n(TalviNex.NewSpawnedObject)")]
    public class GEF_TalviNex_NewSpawnedObject_Disappear : ActionTask<TalviNex.NewSpawnedObject>
    {
        protected override string info => $"{agentInfo} → Disappear()";

        protected override void OnExecute()
        {
            try
            {
                // EndAction follows only after Disappear returns. If it throws, the catch reports
                // failure instead.
                agent.Disappear();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Disappear()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Use this node when the graph needs the DisappearWithoutDestroyObject variant. Its wiring is
    /// otherwise the same as the Disappear node.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/NewSpawnedObject")]
    [Name("[GEF] DisappearWithoutDestroyObject() (NewSpawnedObject)")]
    [Description("[자동 생성됨] NewSpawnedObject의 메서드 DisappearWithoutDestroyObject을(를) 호출합니다.\n(TalviNex.NewSpawnedObject)")]
    public class GEF_TalviNex_NewSpawnedObject_DisappearWithoutDestroyObject : ActionTask<TalviNex.NewSpawnedObject>
    {
        protected override string info => $"{agentInfo} → DisappearWithoutDestroyObject()";

        protected override void OnExecute()
        {
            try
            {
                agent.DisappearWithoutDestroyObject();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : DisappearWithoutDestroyObject()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Derives from the non-generic ActionTask, so it needs no agent component and can run in any
    /// graph. Its result reaches later nodes only through ReturnTarget.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/NodeCanvas/SetLookDirection")]
    [Name("[GEF] GetDirectionVector($LookDirection) (SetLookDirection)")]
    [Description("[자동 생성됨] SetLookDirection의 메서드 GetDirectionVector을(를) 호출합니다.\n(TalviNex.NodeCanvas.SetLookDirection)")]
    public class GEF_TalviNex_NodeCanvas_SetLookDirection_GetDirectionVector_LookDirection : ActionTask
    {
        /// <summary>
        /// The argument type is written with global:: so the name resolves from the root namespace,
        /// not relative to the enclosing TalviNex.NodeCanvas.Generated namespace.
        /// </summary>
        [Header("입력"), Name("(▼) direction"), Tooltip("'global::TalviNex.NodeCanvas.SetLookDirection.LookDirection' 타입의 인자입니다.")]
        public BBParameter<global::TalviNex.NodeCanvas.SetLookDirection.LookDirection> Arg_direction;
        /// <summary>
        /// The upward arrow marks an output. Bind it to a blackboard Vector2 variable so that later
        /// nodes can read the direction.
        /// </summary>
        [Name("(▲) 반환 값"), Tooltip("('Vector2' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<UnityEngine.Vector2> ReturnTarget;

        /// <summary>
        /// There is no agent type here, so the node caption names the static method instead of
        /// using agentInfo.
        /// </summary>
        protected override string info => $"SetLookDirection.GetDirectionVector({Arg_direction}) → {ReturnTarget}";

        protected override void OnExecute()
        {
            try
            {
                var __arg1_local__ = Arg_direction.value;
                // A pure conversion from a LookDirection value to a Vector2. The result goes only
                // to ReturnTarget.
                var __result_local__ = TalviNex.NodeCanvas.SetLookDirection.GetDirectionVector(__arg1_local__);
                // ReturnTarget is written only after the call succeeds. If the call throws, the
                // variable keeps whatever value it held before.
                ReturnTarget.value = __result_local__;
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                // A non-generic task may run with no agent, so the message checks agent for null
                // and prints the text null in place of a name.
                Debug.LogError($"[GEF : GetDirectionVector($LookDirection)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Wraps FinishInteraction on NPCInteractionMarker, the counterpart of the StartInteraction
    /// node below.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/NPCInteractionMarker")]
    [Name("[GEF] FinishInteraction() (NPCInteractionMarker)")]
    [Description("[자동 생성됨] NPCInteractionMarker의 메서드 FinishInteraction을(를) 호출합니다.\n(TalviNex.NPCInteractionMarker)")]
    public class GEF_TalviNex_NPCInteractionMarker_FinishInteraction : ActionTask<TalviNex.NPCInteractionMarker>
    {
        protected override string info => $"{agentInfo} → FinishInteraction()";

        protected override void OnExecute()
        {
            try
            {
                // This node does not check that an interaction was started first. Any ordering
                // rule between Start and Finish is up to NPCInteractionMarker.
                agent.FinishInteraction();
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : FinishInteraction()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }

    /// <summary>
    /// Passes a blackboard GameObject as the interactor to StartInteraction on the agent's
    /// NPCInteractionMarker.
    /// </summary>
    [Category("✫ TalviNex/TalviNex/NPCInteractionMarker")]
    [Name("[GEF] StartInteraction($GameObject) (NPCInteractionMarker)")]
    [Description("[자동 생성됨] NPCInteractionMarker의 메서드 StartInteraction을(를) 호출합니다.\n(TalviNex.NPCInteractionMarker)")]
    public class GEF_TalviNex_NPCInteractionMarker_StartInteraction_GameObject : ActionTask<TalviNex.NPCInteractionMarker>
    {
        [Header("입력"), Name("(▼) interactor"), Tooltip("'GameObject' 타입의 인자입니다.")]
        public BBParameter<UnityEngine.GameObject> Arg_interactor;

        protected override string info => $"{agentInfo} → StartInteraction({Arg_interactor})";

        protected override void OnExecute()
        {
            try
            {
                // A null interactor is not filtered out here; it is passed on for StartInteraction
                // to handle.
                var __arg1_local__ = Arg_interactor.value;
                // The node ends as soon as the call returns, so a graph that must wait for the
                // interaction to end needs its own logic before calling the FinishInteraction
                // node.
                agent.StartInteraction(__arg1_local__);
                EndAction(true);
                return;
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : StartInteraction($GameObject)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
                return;
            }
        }
    }
}
