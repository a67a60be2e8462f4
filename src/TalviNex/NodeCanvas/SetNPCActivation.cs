using System;
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 입력한 <see cref="ActivationSetter.State"/>의 값에 따라 모든 NPC의 <see cref="NPCActivator"/>를 통해 <see cref="UnchangeableActivationCharacterCreature"/>가 아닌 NPC들의 <see cref="CharacterActivationSetter"/> 컴포넌트의 초기화 상태를 바꿀 수 있습니다.
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/Setter"), Description("입력된 NPC의 Activation을 설정합니다.")]
    public class SetNPCActivation : ActionTask
    {
        public BBParameter<ActivationSetter.State> State;
        protected override void OnExecute()
        {
            // Applies to all NPCs through NPCActivator, not to one. Any value other than On or Off
            // throws, so the task never ends for it.
            switch (State.value)
            {
                case ActivationSetter.State.Activate:
                    NPCActivator.ActivateAll();
                    break;
                case ActivationSetter.State.Deactivate:
                    NPCActivator.DeactivateAll();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            EndAction(true);
        }
    }
}
