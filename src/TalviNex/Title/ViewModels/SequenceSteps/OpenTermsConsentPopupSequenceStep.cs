/*
 * A title-sequence step that runs when the user is not located in China and consent is still
 * needed. It shows the terms popup and saves the answer through ConsentManager: true from the
 * first callback, false from the second.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Title.ViewModels.SequenceSteps
{
    /// <summary>
    /// 약관 동의 팝업 시퀀스 단계
    /// </summary>
    [Serializable]
    public class OpenTermsConsentPopupSequenceStep : ITitleSequenceStep
    {
        public bool ShouldActivate => !LocationChecker.IsUserInChina() && ConsentManager.NeedsConsent;

        public IEnumerator Play()
        {
            // 약관 동의 팝업 노출
            yield return TermsConsentPopup.Show(true,
                false,
                () =>
                {
                    ConsentManager.SaveConsent(true);
                },
                () =>
                {
                    ConsentManager.SaveConsent(false);
                });
        }
    }
}
