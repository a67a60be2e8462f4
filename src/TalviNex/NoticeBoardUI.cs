/*
 * Notice board panel that fills its posts through the publisher and toggles input, visuals and HUD
 * on open and close. Open switches to the UI action map and hides the HUD; Close restores the
 * previous map and shows the HUD again. SetUp raises a flag so that only the first Open after it
 * selects the first navigation target, then clears it.
 */
using TalviNex.UI.Core;
using UnityEngine;

namespace TalviNex
{
    public class NoticeBoardUI : UIPanel
    {
        [SerializeField] private PostPublisher _publisher;
        [SerializeField] private GameObject _visual;
        [SerializeField] private NavigationAutoConfigure _autoConfigure;

        private bool _isSetup = false;

        private void Start()
        {
            Initialize((NavigationalUIStack)null, false);
        }

        public void SetUp(NoticeBoardUIData data)
        {
            _publisher.PublishPosts(data);
            _isSetup = true;
        }

        public override void Open()
        {
            base.Open();
            GameInputManager.SwitchCurrentActionMapWithBinding("UI", true);
            _visual.SetActive(true);
            // Navigation is rebuilt before selecting, so FirstSelection is taken from the freshly
            // configured layout.
            _autoConfigure.AutoConfigure();

            if (_isSetup)
            {
                Select(_autoConfigure.FirstSelection);
                _isSetup = false;
            }

            HUDVisibilityController.Hide(HUDType.All);
        }

        public override void Close()
        {
            _visual.SetActive(false);
            // Returns to whichever action map was active before Open switched to UI.
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            base.Close();
            HUDVisibilityController.Show(HUDType.All);
        }
    }
}
