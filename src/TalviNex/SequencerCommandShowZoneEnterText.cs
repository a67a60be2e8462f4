/*
 * Shows the enter text for the zone whose key is parameter 0. It posts a ZoneEnterMessageFormat
 * built from that zone's text to the zone-enter notification path.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 존 진입 텍스트 표시
    public class SequencerCommandShowZoneEnterText : SequencerCommand
    {
        void Awake()
        {
            var zoneKey = GetParameter(0);
            var zoneEffect = ZoneEnterEffectHandler.ZoneEnterEffectSet[zoneKey];
            // A null entry for the key posts nothing, and the command still ends.
            if (zoneEffect != null)
            {
                var format = new ZoneEnterMessageFormat(zoneEffect.Value.EnterText.ZoneText);
                // Verify runs before Notify with the same path and priority, so the two calls must
                // stay in step.
                NotificationCenter
                    .Verify<INotificationArgument>(ZoneEnterNotificationUtility.ZoneEnterNotificationPath, ZoneEnterNotificationUtility.ZoneEnterNotificationPriority);
                NotificationCenter
                    .Notify<INotificationArgument>(ZoneEnterNotificationUtility.ZoneEnterNotificationPath, ZoneEnterNotificationUtility.ZoneEnterNotificationPriority, format);
            }
            Stop();
        }
    }

}
