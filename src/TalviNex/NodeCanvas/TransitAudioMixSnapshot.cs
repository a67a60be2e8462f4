/*
 * Action that blends an AudioMixer to one named snapshot over a given number of seconds. It ends
 * immediately after starting the blend.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.Audio;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Audio")]
    [Description("오디오 믹서의 스냅샷을 입력받은 것으로 변경합니다.")]
    public class TransitAudioMixSnapshot : ActionTask
    {
        public BBParameter<AudioMixer> AudioMixer;
        [UnityEngine.Min(0)] 
        public BBParameter<float> TimeToReach = 1;
        public BBParameter<string> SnapshotName = "master";
        
        protected override string info
        {
            get
            {
                return $"{AudioMixer.ShowMostUsefulBBParameterInfo()}의 스냅샷을 {SnapshotName.ShowMostUsefulBBParameterInfo()}" +
                       $"로 변경 ({TimeToReach.ShowMostUsefulBBParameterInfo()}초)";
            }
        }
        
        
        protected override void OnExecute()
        {
            // A single snapshot with weight 1 means the mixer blends fully into it over
            // TimeToReach seconds.
            AudioMixer.value.TransitionToSnapshots(new[] { AudioMixer.value.FindSnapshot(SnapshotName.value) },
                new[] { 1f }, TimeToReach.value);
            EndAction();
        }
        
        /// <summary>
        /// Formats the snapshot name and time into a one-line label.
        /// </summary>
        string GetDefaultName()
        {
            return string.Format("Set Mixer Snapshot:'{0}' ({1})s", SnapshotName, TimeToReach);
        }
    }
}
