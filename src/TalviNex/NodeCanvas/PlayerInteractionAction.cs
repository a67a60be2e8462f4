/*
 * Wraps the blackboard Interactor in an InteractCommand, executes it through the ICommand
 * interface and succeeds at once.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion.Design;
using TalviNex.Interaction;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Interaction")]
    public class PlayerInteractionAction : ActionTask {
        public BBParameter<Interactor> _interactor;

        protected override void OnExecute() {
            ((ICommand)new InteractCommand(_interactor.value)).Execute();
            EndAction(true);
        }
    }
}
