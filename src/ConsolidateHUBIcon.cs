/*
 * Runs one HUD icon. Opening it activates the icon and looks up the consolidate controller
 * registered under _id. Selection and images turn on only when that controller exists and is
 * unlocked, and the indicator also needs it dirty. The icon then tweens to _localPosition. Closing
 * tweens it back to the origin and deactivates it when the tween finishes.
 */
using DG.Tweening;
using NaughtyAttributes;
using TalviNex;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.UI;

public class ConsolidateHUBIcon : MonoBehaviour
{
    [SerializeField]
    Vector3 _localPosition;

    [SerializeField]
    float _moveTime;

    [SerializeField]
    private string _id;

    [SerializeField]
    private Image[] _images;

    [SerializeField]
    private GameObject _indicatorUIView;

    [SerializeField]
    [ReadOnly]
    private SelectableUiElementWithMove _selectable;
    [SerializeField]
    private TextMeshProUGUI _iconNameView;

    [SerializeField]
    LocalizedString _iconName;

    private Tween _moveTween;


    public void Open()
    {
        gameObject.SetActive(true);

        var controller = ConsolidateUIManager.GetIConsolidateUIController(_id);
        _iconNameView.text = _iconName.GetLocalizedString();

        _selectable.enabled = (controller != null && controller.IsUnlocked);

        foreach (Image image in _images)
        {
            image.gameObject.SetActive(!(controller != null && controller.IsUnlocked));

        }
        bool active = controller != null && controller.IsUnlocked;

        foreach (Image image in _images)
        {
            image.gameObject.SetActive(active);
        }

        // The && short-circuit keeps controller.IsDirty from being read when controller is null.
        _indicatorUIView.SetActive(active && controller.IsDirty);

        // Killing the running tween first stops an unfinished Close from later deactivating an
        // icon that has just been reopened.
        _moveTween?.Kill();
        _moveTween = transform.DOLocalMove(_localPosition, _moveTime);
    }

    public void Close()
    {
        _moveTween?.Kill();
        _moveTween = transform.DOLocalMove(Vector3.zero, _moveTime).OnComplete(() => { gameObject.SetActive(false); });
    }

    private void OnDisable()
    {
        // Resetting to the origin means each Open starts its tween from the closed position.
        transform.localPosition = Vector3.zero;

        _selectable.OnDeselect(new BaseEventData(EventSystem.current));
    }

    public void ChangeUIIndex()
    {
        ConsolidateUIManager.CurrentUI = _id;
    }
}
