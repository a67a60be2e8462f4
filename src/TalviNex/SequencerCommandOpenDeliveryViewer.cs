/*
 * Opens the DeliveryPreview screen on the DefaultUI root for a delivery data ID, which may be a
 * $-prefixed Lua expression. The command stops right away without waiting for the screen to close.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandOpenDeliveryViewer : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            // 파라미터 정규화
            string deliveryDataID = SequencerUtility.ParseParameterForLuaCode(GetParameter(0), "");

            UIManager.GetRootUI("DefaultUI").Open("DeliveryPreview", new DeliveryPreviewUIData(deliveryDataID));
            Stop();
        }
    }
}
