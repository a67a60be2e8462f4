/*
 * Header panel for a quest title, category image and category text. The setters only write fields,
 * while Show and Hide toggle the object and fire inspector events.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TalviNex
{
	public class QuestHeaderNotificationViewer : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _titleTextView;

		[SerializeField] private Image _categoryImageView;

		[SerializeField] private TextMeshProUGUI _categoryTextView;

		[SerializeField] private UnityEvent _onShow;
		[SerializeField] private UnityEvent _onHide;

		private void Start()
		{
			Hide();
		}

		public void Show()
		{
			gameObject.SetActive(true);
			_onShow?.Invoke();
		}

		public void Hide()
		{
			// The hide event fires while the object is still active; Start hides the panel at
			// launch.
			_onHide?.Invoke();
			gameObject.SetActive(false);
		}

		public void SetTitleText(string titleText) 
		{
			_titleTextView.text = titleText;
		}

		public void SetCategoryImage(Sprite categoryImage)
		{
			_categoryImageView.sprite = categoryImage;
		}

		public void SetCategoryText(string categoryText)
		{
			_categoryTextView.text = categoryText;
		}
	}
}
