/*
 * Extra info panel that puts the target item's description into a text box on open, and runs its
 * text scroller only while the panel is open.
 */
using TalviNex.Core.ContentDatabase;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    public class ItemDescriptionView : AdditionalItemInfoUIView
    {
        [SerializeField]
        private TextScroller _textScroller;
        [SerializeField]
        private TextMeshProUGUI _descriptionView;

        protected override void OnOpen()
        {
            base.OnOpen();
            _descriptionView.text = InventoryPredefinedRule.Default.GetItemDescription(_targetItemDefinition);
            // Stopping first resets any scroll still running from an earlier item.
            _textScroller.StopScroll();
            _textScroller.StartScroll();
        }

        protected override void OnClose()
        {
            _textScroller.StopScroll();
            base.OnClose();
        }
    }
}
