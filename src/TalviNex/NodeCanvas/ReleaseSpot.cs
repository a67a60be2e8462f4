/*
 * Action task that frees a spot on a SpotSelector: the spot given on the blackboard, or, with
 * ReleaseThisSpawnedSpot set, the index recorded on the agent's NewSpawnedObject component.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Utility")]
    [Description("할당되었던 Spot을 해제합니다. ReleaseSpawnedSpot이 true일 경우 해당 오브젝트가 생성된 위치의 Spot을 할당 해제합니다.")]
    public class ReleaseSpot : ActionTask {
        public BBParameter<SpotSelector> SpotSelector;
        public BBParameter<bool> ReleaseThisSpawnedSpot = null;
        public BBParameter<SelectableSpot> SelectableSpot = null;

        protected override void OnExecute() {
            if (ReleaseThisSpawnedSpot.value) {
                ReleaseSpawnedSpot();
                return;
            }
            int index = SpotSelector.value.GetIndexOfInputSpot(SelectableSpot.value);
            SpotSelector.value.ReleaseSpotAtIndex(index);
            EndAction(true);
        }

        private void ReleaseSpawnedSpot() {
            // The index comes from the NewSpawnedObject component on the agent's GameObject, so
            // that component must be present.
            int index = agent.gameObject.GetComponent<TalviNex.NewSpawnedObject>().SpotIndex;
            SpotSelector.value.ReleaseSpotAtIndex(index);
            EndAction();
        }
    }
}
