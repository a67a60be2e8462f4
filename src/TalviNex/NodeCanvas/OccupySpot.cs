/*
 * Three NodeCanvas action tasks: one marks a spot on the agent SpotSelector as taken and stores
 * its position, and two spawn effect prefabs through TalviNex.EffectManager. OccupySpot writes the
 * spot's position to the blackboard, then looks up the spot's index in the selector and occupies
 * that index; freeing it is left to ReleaseSpot. PlayEffectAsChild spawns under the agent
 * Transform, and with a nonzero PlayTime hands OnEffectEnded to EffectManager so the task can keep
 * running until the effect ends. The spawned effect is written to SaveEffectAs in every branch.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex;
using UnityEngine;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Utility")]
    [Description("Spot의 위치를 사용합니다. 사용하지 않게 될 경우에는 반드시 ReleaseSpot을 통해 할당된 Spot을 해제시켜야 합니다.")]
    public class OccupySpot : ActionTask<TalviNex.SpotSelector> {
        public BBParameter<SelectableSpot> SelectableSpot = null;

        public BBParameter<Vector3> SpotPosition = null;
        protected override void OnExecute() {
            SpotPosition.SetValue(SelectableSpot.value.GetSpotPosition());
            // The selector occupies by index, so the spot object is first turned into its index
            // within the agent selector.
            int indexOfInputSpot = agent.GetIndexOfInputSpot(SelectableSpot.value);
            agent.OccupySpotAtIndex(indexOfInputSpot);
            EndAction(true);
        }
    }

    [Category("✫ TalviNex/Utility")]
    [Description("이펙트를 재생합니다.")]
    [System.Obsolete("PlayEffectAsChild를 대신 사용하세요")]
    public class PlayEffect : ActionTask {
        public BBParameter<GameObject> Effect;
        public BBParameter<bool> PositionRelativeToParent = false;
        public BBParameter<Transform> Parent;
        public BBParameter<Vector3> Position;
        public BBParameter<Vector3> Rotation;
        public BBParameter<GameObject> SaveEffectAs;

        protected override string info {
            get { return string.Format("Play effect {0}", Effect); }
        }

        protected override void OnExecute() {
            // The task ends right after spawning and never waits for the effect.
            SaveEffectAs.value = TalviNex.EffectManager.PlayEffect(Effect.value, Parent.value, Position.value, Rotation.value, PositionRelativeToParent.value, true);
            EndAction(true);
        }
    }

    [Category("✫ TalviNex/Utility")]
    [Description("입력된 agent의 자식으로서 이펙트를 생성합니다.\n" +
        "Agent: agent로 입력된 transform의 자식으로서 이펙트가 생성됩니다.\n" +
        "MakeNoParentAfterSpawn: spawn한 뒤에 부모를 없앨지 체크합니다.\n" +
        "Effect: 생성한 이펙트(프리팹)을 가리킵니다\n" +
        "Position/Rotation: 이펙트를 생성할 위치와 생성했을 때의 회전 값입니다. PositionRelativeToParent 값의 영향을 받습니다\n" +
        "PositionRelativeToParent: true일 경우, 생성됐을 때의 위치 및 회전 값이 설정된 부모의 local 좌표계로 설정됩니다.\n" +
        "PlayTime: 이펙트를 몇 초 뒤에 자동으로 삭제할지 설정합니다. 0으로 설정 된 경우 자동 삭제하지 않습니다.\n" +
        "WaitUntilEffectHasFinished: 이펙트가 제거 될 때 까지 기다립니다. PlayTime이 0으로 설정된 경우 무시됩니다.\n" +
        "ClearPreviousEffects: true로 설정된 경우, 이펙트가 생성될 때 설정된 부모 아래에 이미 생성된 자식 이펙트들을 제거합니다.")]
    public class PlayEffectAsChild : ActionTask<Transform> {
        public BBParameter<GameObject> Effect;
        public BBParameter<bool> PositionRelativeToParent = false;
        /// <summary>
        /// Seconds before the effect is removed; 0 means never, which selects the OnExecute branch
        /// that passes no end callback.
        /// </summary>
        public BBParameter<float> PlayTime = 0f;
        public BBParameter<bool> WaitUntilEffectHasFinished = false;
        public BBParameter<bool> ClearPreviousEffects = true;
        public BBParameter<Vector3> Position;
        public BBParameter<Vector3> Rotation;
        public BBParameter<GameObject> SaveEffectAs;

        public BBParameter<bool> MakeNoParentAfterSpawn = false;

        /// <summary>
        /// Callback given to EffectManager only when PlayTime is nonzero; it ends the task only
        /// when waiting was requested, since otherwise OnExecute has already ended it.
        /// </summary>
        private void OnEffectEnded() {
            if (WaitUntilEffectHasFinished.value) {
                EndAction(true);
            }
        }

        protected override string info {
            get {
                // Shows Forever when PlayTime is unset or zero, matching the OnExecute branch that
                // schedules no removal.
                return string.Format($"<color=cyan>Play Effect </color> {Effect} as child of  <b>{(agent ? agent.name : "world")}</b>" +
                    $"\nby time of {(PlayTime.isNoneOrNull || PlayTime.value == 0f ? "Forever" : "[" + PlayTime.value + "] (" + PlayTime + ")")} seconds");
            }
        }

        protected override void OnExecute() {
            // Nonzero PlayTime: EffectManager receives the lifetime, the end callback and the
            // ClearPreviousEffects flag.
            if (PlayTime.value != 0f) {
                // The agent != null ? agent : null form uses Unity's overloaded null check, so a
                // destroyed Transform is passed as a real null.
                SaveEffectAs.value = TalviNex.EffectManager.PlayEffect(Effect.value, agent != null ? agent : null, Position.value, Rotation.value, PlayTime.value, OnEffectEnded, PositionRelativeToParent.value, ClearPreviousEffects.value);
                if (MakeNoParentAfterSpawn.value) {
                    // Setting parent to null keeps the effect's world position, so later agent
                    // movement no longer carries it.
                    SaveEffectAs.value.transform.parent = null;
                }
                // When not waiting, the task ends now and OnEffectEnded later does nothing.
                if (!WaitUntilEffectHasFinished.value) {
                    EndAction(true);
                }
            }
            else {
                // Zero PlayTime: old effects are cleared here, skipped when there is no agent, and
                // the effect gets no lifetime, so WaitUntilEffectHasFinished is ignored and the
                // task ends at once.
                if (ClearPreviousEffects.value && agent != null) {
                    TalviNex.EffectManager.ClearAllEffectsInTransform(agent);
                }
                SaveEffectAs.value = TalviNex.EffectManager.PlayEffect(Effect.value, agent != null ? agent : null, Position.value, Rotation.value, PositionRelativeToParent.value, true);
                if (MakeNoParentAfterSpawn.value) {
                    SaveEffectAs.value.transform.parent = null;
                }
                EndAction(true);
            }
        }
    }
}
