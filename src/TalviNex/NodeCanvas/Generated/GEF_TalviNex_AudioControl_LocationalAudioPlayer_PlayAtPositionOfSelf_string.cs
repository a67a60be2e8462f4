/*
 * Calls PlayAtPositionOfSelf on the LocationalAudioPlayer agent with an id read from a blackboard
 * parameter. The action ends right after the call, with success if it returns and failure if it
 * throws, so it does not wait for playback.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/TalviNex/AudioControl/LocationalAudioPlayer")]
    [Name("[GEF] PlayAtPositionOfSelf($string) (LocationalAudioPlayer)")]
    [Description(
        "[자동 생성됨] LocationalAudioPlayer의 메서드 PlayAtPositionOfSelf을(를) 호출합니다.\n(TalviNex.AudioControl.LocationalAudioPlayer)")]
    public class GEF_TalviNex_AudioControl_LocationalAudioPlayer_PlayAtPositionOfSelf_string : ActionTask<global::TalviNex.AudioControl.LocationalAudioPlayer>
    {
        [ParadoxNotion.Design.Header("입력")] [Name("(▼) id")] [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_id;

        protected override string info
        {
            get { return base.agentInfo + " → PlayAtPositionOfSelf(" + Arg_id + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // The id is read once when the action executes and passed on unchanged, including
                // a null or empty value.
                var _id = Arg_id.value;
                agent.PlayAtPositionOfSelf(_id);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : PlayAtPositionOfSelf($string)] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
