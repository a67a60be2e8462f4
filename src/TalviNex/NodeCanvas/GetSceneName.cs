/*
 * Writes the name of the scene that holds the Target transform's GameObject into SaveSceneNameAs
 * and succeeds.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Getter")]
    public class GetSceneName : ActionTask {
        public BBParameter<Transform> Target;

        public BBParameter<string> SaveSceneNameAs;

        protected override string info {
            get { return string.Format("Get SceneName of {0} and save as {1}", Target, SaveSceneNameAs); }
        }

        protected override void OnExecute() {
            SaveSceneNameAs.value = Target.value.gameObject.scene.name;
            EndAction(true);
        }
    }
}
