/// <summary>
/// 자동 생성된 코드
/// 대상: GameplayIngredients.Callable.Execute
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Runs the Callable component the task is attached to by calling its Execute with an
    /// instigator GameObject read from the blackboard. The node completes in the same execution:
    /// success when Execute returns, failure with a logged error when it throws.
    /// </summary>
    [Category("✫ TalviNex/GameplayIngredients/Callable")]
    [Name("[GEF] Execute($GameObject) (Callable)")]
    [Description("[자동 생성됨] Callable의 메서드 Execute을(를) 호출합니다.\n(GameplayIngredients.Callable)")]
    public class GEF_GameplayIngredients_Callable_Execute_GameObject : ActionTask<global::GameplayIngredients.Callable>
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) instigator")]
        [Tooltip("'GameObject' 타입의 인자입니다.")]
        public BBParameter<global::UnityEngine.GameObject> Arg_instigator;

        protected override string info => $"{agentInfo} → Execute({Arg_instigator})";

        protected override void OnExecute()
        {
            try
            {
                // The instigator may be unbound or null; it is handed to Execute as it is.
                var p0 = Arg_instigator.value;
                agent.Execute(p0);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Execute($GameObject)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
