/*
 * On Awake, sets the required sibling QuestMachineConfiguration's questHUD to the
 * QuestHUDController under the root UI named "HUD". Execution order 1 runs this Awake after
 * components with the default order.
 */
using UnityEngine;
using PixelCrushers;
using PixelCrushers.QuestMachine;

namespace TalviNex
{
    [DefaultExecutionOrder(1)]
    [RequireComponent(typeof(QuestMachineConfiguration))]
    public class QuestMachineConfigurationQuestHUDInjector : MonoBehaviour
    {
        private QuestMachineConfiguration _configuration;

        private void Awake()
        {
            _configuration = GetComponent<QuestMachineConfiguration>();
            _configuration.questHUD = UIManager.GetRootUI("HUD").GetUIController<QuestHUDController>();
        }
    }
}
