/*
 * Hides UI while settings are open. Hide records every currently enabled Image and TextMeshProUGUI
 * under the target objects, disables them and, outside the title scene, hides the whole HUD. Show
 * re-enables exactly those recorded components, shows the HUD and clears the record. Calls must
 * alternate Hide then Show.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Label = NaughtyAttributes.LabelAttribute;

namespace TalviNex.UI.Settings.ViewModels
{
    public class VisibilityUIViewModel: UIViewModel
    {
        [SerializeField] private bool _isTitleScene;
        
        [SerializeField]
        [InfoBox("설정 중에 UI를 끌 오브젝트를 추가하시면 됩니다.")]
        [InfoBox("Hide 시점에 이미 비활성화된 UI는 포함되지 않습니다.\n" +
                 "선택되면 비활성화, 선택이 풀리면 활성화되기에 Hide와 Show 사이에 활성화, 비활성화된 내용은 무시됩니다.", EInfoBoxType.Warning, order = 1)]
        [@Label("적용할 오브젝트")]
        private GameObject[] _targetViews;
        
        /// <summary>
        /// Non-empty only between Hide and Show, which is how a repeated Hide is detected.
        /// </summary>
        private readonly List<Behaviour> _targetUIs = new();

        protected override void BindViews() {}

        protected override void UnbindViews() {}

        public void Hide()
        {
            if (_targetUIs.Count > 0)
            {
                Debug.LogError("[VisibilityUIViewModel] 이미 Hide를 호출하셨습니다.");
                return;
            }
            
            foreach (var view in _targetViews)
            {
                // Only components enabled at this moment are recorded, so ones already disabled
                // stay disabled after Show.
                _targetUIs.AddRange(view.GetComponentsInChildren<Image>()
                    .Where(image => image.enabled));
                
                _targetUIs.AddRange(view.GetComponentsInChildren<TextMeshProUGUI>()
                    .Where(image => image.enabled));
            }

            foreach (var targetUI in _targetUIs) targetUI.enabled = false;
            if (!_isTitleScene) HUDVisibilityController.Hide(HUDType.All);
        }

        public void Show()
        {
            // Without a prior Hide the list is empty, so only the HUD is shown.
            foreach (var targetUI in _targetUIs) targetUI.enabled = true;
            if (!_isTitleScene) HUDVisibilityController.Show(HUDType.All);
            // Clearing the list lets the next Hide run.
            _targetUIs.Clear();
        }
    }
}
