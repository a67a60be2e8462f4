/*
 * Minimap page view whose open and close hooks override the base PageUIView ones with empty
 * bodies.
 */
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.MiniMap.Views
{
    public class MiniMapPageUIView : PageUIView
    {
        protected override void OnOpen()
        {
        }

        protected override void OnClose()
        {
        }
    }
}
