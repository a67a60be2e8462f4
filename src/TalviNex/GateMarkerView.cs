using UnityEngine;
using UnityEngine.UI;
using TalviNex.Core.MiniMap;

namespace TalviNex
{
    /// <summary>
    /// Gate marker view that switches sprite between locked/unlocked and destination icon.
    /// </summary>
    public class GateMarkerView : MinimapMarkerView
    {
        /// <summary>
        /// The lock icons are set in the inspector; the destination icon comes from the icon data
        /// at runtime.
        /// </summary>
        [SerializeField] private Sprite _unlockedGateIcon = default;
        [SerializeField] private Sprite _lockedGateIcon = default;
        private Sprite _destinationIcon;
        private bool _isUnlocked=false;


        /// <summary>
        /// Memoizes icon states and subscribes to destination-exposure toggle.
        /// </summary>
        public override void Initialize(MarkerIconData iconData, RectTransform parent)
        {
            base.Initialize(iconData, parent);
            // The direct cast throws if a gate view is given any other icon data type.
            var concreteIconData = (GateMarkerIconData)iconData;
            _destinationIcon = concreteIconData.IconSprite;
            _isUnlocked = concreteIconData.IsUnlocked;
            // The icon is applied now for the current setting and again on every later toggle.
            SetIconSprite(MiniMapDataHandler.ExposeGateMarkerDestination);
            // Subscribes to a static event, so the unsubscribe in OnDestroy is needed to keep
            // destroyed views from being called.
            MiniMapDataHandler.OnExposeGateDestinationToggled += SetIconSprite;
        }

        private void OnDestroy()
        {
            MiniMapDataHandler.OnExposeGateDestinationToggled -= SetIconSprite;
        }
        /// <summary>
        /// Selects sprite based on destination flag then lock state and resizes image.
        /// </summary>
        private void SetIconSprite(bool exposeDestination)
        {
            // Showing the destination takes priority over lock state; the lock icons appear only
            // when the destination is hidden.
            _image.sprite = exposeDestination ? _destinationIcon
                : _isUnlocked ? _unlockedGateIcon : _lockedGateIcon;
            // The image is resized because the three sprites may differ in size.
            _image.SetNativeSize();
        }
    }
}
