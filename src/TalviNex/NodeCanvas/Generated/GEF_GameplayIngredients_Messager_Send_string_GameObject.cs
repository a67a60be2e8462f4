/// <summary>
/// 자동 생성된 코드
/// 대상: GameplayIngredients.Messager.Send
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Broadcasts a named message through the static GameplayIngredients.Messager.Send, with both
    /// the event name and the instigator GameObject coming from blackboard parameters. Because the
    /// call is static, the task needs no agent. It ends at once with success, or with failure after
    /// logging when Send throws.
    /// </summary>
    [Category("✫ TalviNex/GameplayIngredients/Messager")]
    [Name("[GEF] Send($string, $GameObject) (Messager)")]
    [Description("[자동 생성됨] Messager의 메서드 Send을(를) 호출합니다.\n(GameplayIngredients.Messager)")]
    public class GEF_GameplayIngredients_Messager_Send_string_GameObject : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) eventName")]
        [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_eventName;

        [Name("(▼) instigator")]
        [Tooltip("'GameObject' 타입의 인자입니다.")]
        public BBParameter<global::UnityEngine.GameObject> Arg_instigator;

        protected override string info => $"Messager.Send({Arg_eventName}, {Arg_instigator})";

        protected override void OnExecute()
        {
            try
            {
                var p0 = Arg_eventName.value;
                var p1 = Arg_instigator.value;
                // Any work Send does synchronously is finished before EndAction(true), so the
                // nodes after this one see its effects.
                global::GameplayIngredients.Messager.Send(p0,p1);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError($"[GEF : Send($string, $GameObject)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
