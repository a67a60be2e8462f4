/*
 * Event-driven condition on a NoiseListener. While enabled it subscribes to the listener's OnHear
 * event, and each heard noise copies its fields into blackboard variables and yields a single true
 * result. OnCheck itself always reports false, so the condition passes only through a heard event.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;
using TalviNex.NodeCanvas;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Noise")]
    [Description("해당 Entity ID의 NoiseData가 존재하는지 확인합니다.")]
    public class CheckNoiseHasHeard : ConditionTask<NoiseListener>
    {
        #region Save variables
        [BlackboardOnly] public BBParameter<NoiseData>      SaveDataAs;
        [BlackboardOnly] public BBParameter<float>          SavePower;
        [BlackboardOnly] public BBParameter<string>         SaveEntityKind;
        [BlackboardOnly] public BBParameter<string>         SaveTag;
        [BlackboardOnly] public BBParameter<Vector3>        SaveDirection;
        [BlackboardOnly] public BBParameter<Vector2>        SavePosition;
        [BlackboardOnly] public BBParameter<Area>           SaveLocation;

        #endregion

        /// <summary>
        /// Subscribing in OnEnable and removing in OnDisable keeps the task from reacting while its
        /// graph node is inactive.
        /// </summary>
        protected override void OnEnable()
        {
            agent.OnHear.AddListener(OnHear);
        }

        protected override void OnDisable()
        {
            agent.OnHear.RemoveListener(OnHear);
        }

        private void OnHear(NoiseData noiseData)
        {
            SaveDataAs.value = noiseData;
            SavePower.value = noiseData.Power;
            SaveEntityKind.value = noiseData.EntityKind;
            SaveTag.value = noiseData.Tag;
            SavePosition.value = noiseData.Position;
            // The noise position is a Vector2 widened to z = 0, so the direction keeps the agent's
            // depth. For example, noise (4, 2) and agent (1, 1, 5) give (3, 1, -5).
            SaveDirection.value = (Vector3)noiseData.Position - agent.transform.position;
            SaveLocation.value = noiseData.Location;
            // YieldReturn(true) makes the condition succeed for this event without waiting for a
            // polling check.
            YieldReturn(true);
        }

        protected override string info
        {
            get
            {
                string info = string.Format("<color=cyan>소음이 들렸는가?</color>");
                if (!SaveDataAs.isNoneOrNull && SaveDataAs.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Data as {SaveDataAs}</size>");
                if (!SavePower.isNoneOrNull && SavePower.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Power as {SavePower}</size>");
                // This line shows whenever the parameter is not none or is defined, a looser test
                // than the Data and Power lines.
                if (!SaveEntityKind.isNoneOrNull || SaveEntityKind.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save EntityKind as {SaveEntityKind}</size>");
                if (!SaveTag.isNoneOrNull)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Tag as {SaveTag}</size>");
                if (!SaveDirection.isNoneOrNull && SaveDirection != null && SaveDirection.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Direction into {SaveDirection}</size>");
                if (!SavePosition.isNoneOrNull && SavePosition != null && SavePosition.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Position into {SavePosition}</size>");
                return info;
            }
        }

        /// <summary>
        /// Polling never succeeds, so success comes only from OnHear.
        /// </summary>
        protected override bool OnCheck()
        {
            return false;
        }
    }
}
