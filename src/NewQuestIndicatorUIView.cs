/*
 * Enables the new-quest image only when the parent image reports a raycast hit at this object's
 * position, rechecked whenever the rect changes size.
 */
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.UI;

public class NewQuestIndicatorUIView : UIView
{
    [SerializeField]
    private Image _parentImage;

    [SerializeField]
    private Image _newQuestImage;

    void OnRectTransformDimensionsChange()
    {
        _newQuestImage.enabled = _parentImage.Raycast(transform.position, Camera.current);
    }
}
