/*
 * Carries the incubator's dialog request: the base manufacture fields plus a state snapshot and
 * the event name the dialog raises to cancel a running incubation.
 */
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Manufacture
{
   public class IncubatorData : ManufactureData
   {
      public readonly IncubatorStateInfo IncubatorStateInfo;
      public readonly string CancelOperationEventName;
      
      /// <summary>
      /// Passes a fixed 0 as the fourth base argument.
      /// </summary>
      public IncubatorData(string requesterID, ManufactureCrafter crafter, int upgradeLevel, IncubatorStateInfo incubatorStateInfo, string recipeSelectEventName, string cancelOperationEventName) :
         base(requesterID, crafter, upgradeLevel, 0, recipeSelectEventName)
      {
         IncubatorStateInfo = incubatorStateInfo;
         CancelOperationEventName = cancelOperationEventName;
      }
   }
}
