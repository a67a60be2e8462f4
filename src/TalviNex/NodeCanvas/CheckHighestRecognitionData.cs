/*
 * Asks a RecognitionController for its highest-ranked recognition entry matching a preference
 * filter and a recognition filter. When one exists, the entry and its individual fields are copied
 * into blackboard variables. The info text describes the filters per preference kind, and adds a
 * line for each save target that is set.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Recognition")]
    [Description("조건에 해당하는 인지 데이터가 있는지 관찰합니다.")]
    public class CheckHighestRecognitionData : ConditionTask<RecognitionController>
    {
        /// <summary>
        /// Selects which kind of recognized thing is queried. It also picks the info text wording.
        /// </summary>
        public BBParameter<CreaturePreference.TypeFilter>   PreferenceFilter;
        /// <summary>
        /// Second filter passed to GetHighestRecognitionData along with PreferenceFilter.
        /// </summary>
        public BBParameter<RecognitionController.RecognitionTypeFilter>     RecognitionFilter;
        /// <summary>
        /// Receives the whole entry. It is written on every check, including null when nothing
        /// matches.
        /// </summary>
        public BBParameter<RecognitionData>                     SaveDataAs;
        public BBParameter<Transform>                           SaveTransform;
        public BBParameter<string>                              SaveCreatureID;
        public BBParameter<float>                               SaveExposure;
        public BBParameter<float>                               SaveRecognitionValue;
        public BBParameter<RecognitionType>                     SaveRecognitionType;
        public BBParameter<Vector2>                             SavePosition;

        protected override string info
        {
            get
            {
                string info;

                // ByProduct and the default branch produce identical wording. Inducer, Player and
                // Board use their own subject phrases.
                switch (PreferenceFilter.value)
                {
                    case CreaturePreference.TypeFilter.ByProduct:
                        info = string.Format($"<color=cyan>인지 데이터</color> ({PreferenceFilter}, {RecognitionFilter})가 ");
                        break;
                    case CreaturePreference.TypeFilter.Inducer:
                        info = string.Format($"<color=cyan>반 유도물이</color> ({RecognitionFilter}) 상태로 ");
                        break;
                    case CreaturePreference.TypeFilter.Player:
                        info = string.Format($"<color=cyan>플레이어가</color> ({RecognitionFilter}) 상태로 ");
                        break;
                    case CreaturePreference.TypeFilter.Board:
                        info = string.Format($"<color=cyan>유도물이</color> ({RecognitionFilter}) 상태로 ");
                        break;
                    default:
                        info = string.Format($"<color=cyan>인지 데이터</color> ({PreferenceFilter}, {RecognitionFilter})가 ");
                        break;
                }

                // When the task is inverted, the question is drawn in red so the negated condition
                // stands out in the editor.
                info += invert ? "<color=red><b>인지 되었나?</b></color>" : "<color=cyan><b>인지 되었나?</b></color>";

                
                if (!SaveDataAs.isNoneOrNull && SaveDataAs.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Data as {SaveDataAs}</size>");
                // Unlike the other save lines, this one also appears for dynamic or defined
                // parameters, even if the parameter is none.
                if (!SaveTransform.isNoneOrNull || SaveTransform is { isPresumedDynamic: true } or { isDefined: true })
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Transform into {SaveTransform}</size>");
                // Shown whenever the parameter is not none, without the isDefined requirement the
                // others use.
                if (!SaveCreatureID.isNoneOrNull)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save CreatureID into {SaveCreatureID}</size>");
                if (!SaveExposure.isNoneOrNull && SaveExposure.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Exposure into {SaveExposure}</size>");
                if (!SaveRecognitionValue.isNoneOrNull && SaveRecognitionValue.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save RecognitionValue into {SaveRecognitionValue}</size>");
                if (!SaveRecognitionType.isNoneOrNull && SaveRecognitionType.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save RecognitionType into {SaveRecognitionType}</size>");
                if (!SavePosition.isNoneOrNull && SavePosition.isDefined)
                    info += string.Format(System.Environment.NewLine + $"<size=6>Save Position into {SavePosition}</size>");
                return info;
            }
        }

        protected override bool OnCheck()
        {
            var recognitionData = agent.GetHighestRecognitionData(PreferenceFilter.value, RecognitionFilter.value);
            
            // Assigned before the null test so a miss clears any stale entry from a previous
            // check.
            SaveDataAs.value = recognitionData;

            // The per-field saves are updated only on a hit. After a miss they keep the values
            // from the last successful check.
            if (recognitionData != null)
            {
                SaveCreatureID.value = recognitionData.CreatureID;
                SaveExposure.value = recognitionData.Exposure;
                SaveRecognitionValue.value = recognitionData.RecognitionValue;
                SaveRecognitionType.value = recognitionData.RecognitionType;
                SavePosition.value = recognitionData.Position;
                SaveTransform.value = recognitionData.Transform;
            }

            // Success means an entry was found. Inversion is applied by the NodeCanvas base class.
            return recognitionData != null;
        }
    }
}
