/// <summary>
/// 자동 생성된 코드
/// 대상: DG.Tweening.DOTweenModuleSprite.DOFade
/// </summary>
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
    /// <summary>
    /// Exposes DOTweenModuleSprite.DOFade as a NodeCanvas action that needs no agent. Three
    /// blackboard parameters supply the sprite renderer, the target alpha and the duration. The
    /// call is made once per execution, and the returned tweener is written to a blackboard
    /// variable so later nodes can control or kill it. The node ends at once, successful when the
    /// call returns.
    /// </summary>
    [Category("✫ TalviNex/DG/Tweening/DOTweenModuleSprite")]
    [Name("[GEF] DOFade($SpriteRenderer, $float, $float) (DOTweenModuleSprite)")]
    [Description("[자동 생성됨] DOTweenModuleSprite의 메서드 DOFade을(를) 호출합니다.\n(DG.Tweening.DOTweenModuleSprite)")]
    public class GEF_DG_Tweening_DOTweenModuleSprite_DOFade_SpriteRenderer_float_float : ActionTask
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) target")]
        [Tooltip("'SpriteRenderer' 타입의 인자입니다.")]
        public BBParameter<global::UnityEngine.SpriteRenderer> Arg_target;

        [Name("(▼) endValue")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<float> Arg_endValue;

        [Name("(▼) duration")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<float> Arg_duration;

        /// <summary>
        /// This holds the tween that the call creates. It is written only when DOFade returns, so
        /// after an exception it keeps its previous value.
        /// </summary>
        [Name("(▲) 반환 값")]
        [Tooltip("('TweenerCore' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
        public BBParameter<global::DG.Tweening.Core.TweenerCore<global::UnityEngine.Color, global::UnityEngine.Color, global::DG.Tweening.Plugins.Options.ColorOptions>> ReturnTarget;

        protected override string info => $"DOTweenModuleSprite.DOFade({Arg_target}, {Arg_endValue}, {Arg_duration}) → {ReturnTarget}";

        protected override void OnExecute()
        {
            try
            {
                // Values are read when the node executes, so a bound blackboard variable supplies
                // its current value at that moment.
                var p0 = Arg_target.value;
                var p1 = Arg_endValue.value;
                var p2 = Arg_duration.value;
                var ret = global::DG.Tweening.DOTweenModuleSprite.DOFade(p0,p1,p2);
                ReturnTarget.value = ret;
                EndAction(true);
            }
            catch (Exception e)
            {
                // This task type has no required agent, so the log falls back to the text "null"
                // when no agent is set.
                Debug.LogError($"[GEF : DOFade($SpriteRenderer, $float, $float)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
