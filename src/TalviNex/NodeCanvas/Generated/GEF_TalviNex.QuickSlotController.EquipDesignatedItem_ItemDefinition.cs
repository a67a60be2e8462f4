/*
 * Calls EquipDesignatedItem on the bound QuickSlotController with an Opsive Ultimate Inventory
 * System ItemDefinition from the blackboard. It stores the bool result in a chosen blackboard
 * parameter. The task itself succeeds whenever the call returns, whatever the bool is.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/QuickSlotController")]
	[Name("[GEF] EquipDesignatedItem($ItemDefinition) (QuickSlotController)", 0)]
	[Description("[자동 생성됨] QuickSlotController의 메서드 EquipDesignatedItem을(를) 호출합니다.\n(TalviNex.QuickSlotController)")]
	public class GEF_TalviNex_QuickSlotController_EquipDesignatedItem_ItemDefinition : ActionTask<TalviNex.QuickSlotController>
	{
		[UnityEngine.TooltipAttribute("'ItemDefinition' 타입의 인자입니다.")]
		[Name("(▼) itemToEquip",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<Opsive.UltimateInventorySystem.Core.ItemDefinition> Arg_itemToEquip;
		/// <summary>
		/// Output slot: the graph reads the call's bool result from here, not from the task's
		/// success or failure.
		/// </summary>
		[UnityEngine.TooltipAttribute("('bool' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		[Name("(▲) 반환 값",0)]
    public BBParameter<System.Boolean> ReturnTarget;
		

		protected override string info {
			get { return agentInfo + " → EquipDesignatedItem(" + Arg_itemToEquip + ") → " + ReturnTarget; }
		}

		protected override void OnExecute()
		{
			try
			{
				var _itemToEquip = Arg_itemToEquip.value;
				var _returnValue = agent.EquipDesignatedItem(_itemToEquip);
				// This is written only after the call returns. If it throws, ReturnTarget keeps
				// its old value and the task fails.
				ReturnTarget.value = _returnValue;
				// A false result still ends the action with success, so branching on the result
				// must read ReturnTarget.
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : EquipDesignatedItem($ItemDefinition)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
