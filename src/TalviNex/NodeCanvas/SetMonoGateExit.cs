/*
 * Selects the scene a MultiExitGate connects to by key, skipping the call when the key is null or
 * empty. The task reports success either way.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    [UsedImplicitly, Category("✫ TalviNex/Setter")]
    public class SetMonoGateExit : ActionTask
    {
        public BBParameter<MultiExitGate> MultiExitGate;
        public BBParameter<string> Key;
        protected override void OnExecute()
        {
            if (!string.IsNullOrEmpty(Key.value))
            {
                MultiExitGate.value.SetMonoGateConnectedSceneByKey(Key.value);    
            }
            EndAction(true);
        }
    }
}
