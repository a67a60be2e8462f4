/*
 * Qualifies the indicator only while at least one of six HUD types (Basic, Inventory,
 * InventorySelectOnly, Dialogue, Skill, Shop) is shown. It asks for a visibility re-evaluation
 * whenever the static HUD visibility controller reports any change.
 */
using System;
using UnityEngine;

namespace TalviNex.UI.EntityIndication.ViewModels.Rules
{
    /// <summary>
    /// 게임에서 HUD가 켜져있는지 판단
    /// </summary>
    [Serializable]
    public class HUDVisibilityIndicationRule : EntityIndicationRule
    {
        /// <summary>
        /// Inspector view of the rule's state. Outside play mode it returns false instead of
        /// querying the HUD controller.
        /// </summary>
        private bool Editor_IsQualified
        {
            get
            {
                if (!Application.isPlaying)
                {
                    return false;
                }
                
                return IsQualified();
            }
        }
        
        protected override void OnInitialize(EntityIndicatorUIViewModel indicator)
        {
            HUDVisibilityController.OnVisibilityChanged += HUDVisibilityController_VisibilityChanged;
        }

        /// <summary>
        /// The changed type and count are ignored, because IsQualified re-reads the current state
        /// of every listed HUD type.
        /// </summary>
        private void HUDVisibilityController_VisibilityChanged(HUDType type, int visibilityCount)
        {
            RequestUpdateVisibility();
        }

        /// <summary>
        /// This unsubscribes from a static event; a handler left on it would keep this rule
        /// reachable and reacting after its indicator is gone.
        /// </summary>
        protected override void OnDispose()
        {
            HUDVisibilityController.OnVisibilityChanged -= HUDVisibilityController_VisibilityChanged;
        }

        public override bool IsQualified()
        {
            return HUDVisibilityController.IsShowed(HUDType.Basic)
                   || HUDVisibilityController.IsShowed(HUDType.Inventory)
                   || HUDVisibilityController.IsShowed(HUDType.InventorySelectOnly)
                   || HUDVisibilityController.IsShowed(HUDType.Dialogue)
                   || HUDVisibilityController.IsShowed(HUDType.Skill)
                   || HUDVisibilityController.IsShowed(HUDType.Shop);
        }
    }
}
