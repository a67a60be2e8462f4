/*
 * Starts the ParticleSystem agent with Play in a NodeCanvas action, and the task ends with success
 * in the same call without waiting for the particles. If anything throws, the exception is logged
 * and the task fails.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/UnityEngine/ParticleSystem")]
    [Name("[GEF] Play() (ParticleSystem)")]
    [Description("[자동 생성됨] ParticleSystem의 메서드 Play을(를) 호출합니다.\n(UnityEngine.ParticleSystem)")]
    public class GEF_UnityEngine_ParticleSystem_Play : ActionTask<UnityEngine.ParticleSystem>
    {
        protected override string info
        {
            get
            {
                return base.agentInfo + " → Play()";
            }
        }

        // 노드 실행 시 호출되는 메서드
        protected override void OnExecute()
        {
            try
            {
                // The parameterless Play also starts child particle systems, because withChildren
                // defaults to true.
                agent.Play();
                EndAction(true);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError($"[GEF : Play()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {e.Message}\n{e.StackTrace}");
                EndAction(false);
            }
        }
    }
}
