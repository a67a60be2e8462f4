/*
 * Shows one mail's details and handles claiming its attachments. OpenMail stores the index, new
 * and migration flags, then Refresh loads the model by index and its asset by catalog ID, fills
 * the title, body, footer and attachment list, and sets the key guide. The receive input first
 * reveals the attachments; a second press claims them through MailBoxData, raises the transfer
 * event when amounts changed, and removes box-type mails. The close input first hides shown
 * attachments, and otherwise closes; CloseMail runs the mail asset's close action two frames
 * later.
 */
using System;
using System.Collections;
using System.Linq;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.MailSystem;
using TalviNex.MailSystem.ModelSchema;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.MailBox.Views;
using TalviNex.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.MailBox.ViewModels
{
	public class MailDetailsPageUIViewModel : PageUIViewModel<MailDetailsPageUIView>
	{
		/// <summary>
		/// Used only when a removed box mail must stay listed, to queue its discard.
		/// </summary>
		[SerializeField] private MailListUIViewModel _mailListViewModel;
		[SerializeField] private TextMeshProUGUI _titleView;
		[SerializeField] private TextScroller _titleScrollerView;
		[SerializeField] private TextMeshProUGUI _contentView;
		[SerializeField] private TextMeshProUGUI _footerView;
		[SerializeField] private TextScroller _footerScrollerView;
		[SerializeField] private GameObject _attachmentsContainerView;
		[SerializeField] private AttachmentsView _attachmentsView;
		[SerializeField] private GameObject _attachmentsSelectionIndicatorView;
		/// <summary>
		/// Shown after a box mail is removed while the list is kept; its activeSelf later makes
		/// View_OnClose close as a discard.
		/// </summary>
		[SerializeField] private GameObject _discardBoxWarningView;

		[SerializeField, Label("우편을 닫을 때")]
		private UnityEvent _onCloseMail;

		[SerializeField, Label("상자 우편이 제거될 때")]
		private UnityEvent _onCloseWithDiscardBox;
		[SerializeField, Label("첨부 된 아이템 표시를 전환할 때")]
		private UnityEvent _onItemVisibilityChanged;
		[SerializeField, Label("수령으로 인벤토리에 아이템이 들어왔을 때")]
		private UnityEvent _onItemTransfered;

		private int _dataIndex;
		/// <summary>
		/// Set when a claim removes the mail, then read and cleared by CloseMail.
		/// </summary>
		private MailAsset _removedMailAsset;
		private bool _isNewMail;
		private bool _isMigration;
		private string _title;
		private string _content;
		private string _footer;
		public int DataIndex
		{
			get => _dataIndex;
			set => _dataIndex = value;
		}
		public bool IsNewMail
		{
			get => _isNewMail;
			set => _isNewMail = value;
		}
		public bool IsMigration
		{
			get => _isMigration;
			set => _isMigration = value;	
		}
		/// <summary>
		/// Each text setter writes through to its label at once.
		/// </summary>
		public string Title
		{
			get => _title;
			set
			{
				_title = value;
				_titleView.text = value;
			}
		}

		public string Content
		{
			get => _content;
			set 
			{ 
				_content = value;
				_contentView.text = value;
			}
		}

		public string Footer
		{
			get => _footer;
			set
			{
				_footer = value;
				_footerView.text = value;
			}
		}
		
		private bool HasAttachment => _attachmentsView.HasAttachment;

		/// <summary>
		/// Reads false whenever there are no attachments, whatever the view's active state; the
		/// setter does nothing then, and otherwise toggles the list and selection indicator
		/// together before updating the key guide.
		/// </summary>
		private bool IsAttachmentShowing
		{
			get
			{
				if (!HasAttachment)
					return false;

				return _attachmentsView.gameObject.activeInHierarchy;
			}
			set
			{
				if (!HasAttachment)
					return;
				
				_attachmentsView.gameObject.SetActive(value);
				_attachmentsSelectionIndicatorView.gameObject.SetActive(value);
				UpdateKeyGuide();
			}
		}
		
		/// <summary>
		/// Subscribes the receive and close handlers; UnbindViews must remove the same pair.
		/// </summary>
		protected override void BindViews()
		{
			base.BindViews();
			_view._receiveItemPerformed += View_OnReceiveItem;
			_view._closePerformed += View_OnClose;
		}
		protected override void UnbindViews()
		{
			base.UnbindViews();
			_view._receiveItemPerformed -= View_OnReceiveItem;
			_view._closePerformed -= View_OnClose;
		}

		public void OpenMail(int dataIndex, bool isNewMail, bool isMigration = false)
		{
			// The flags are set before Refresh, which reads them to find the mail.
			DataIndex = dataIndex;
			IsNewMail = isNewMail;
			IsMigration = isMigration;
			Refresh();
			// Runs after Refresh so HasAttachment reflects this mail's attachments; each mail
			// opens with them hidden.
			IsAttachmentShowing = false;

			_view.Open();
		}

		private void Refresh()
		{
			// Hidden on every refresh, so the warning shows only after a removal made during this
			// view.
			_discardBoxWarningView.SetActive(false);
			
			// A failed lookup blanks the page and returns without updating the key guide.
			if (!MailBoxData.TryGetMailDataFromIndex(DataIndex, out IMailModelSchema model, IsMigration))
			{
				ClearContent();
				return;
			}

			if (!MailBoxData.TryGetMailAssetByCatalogID(model.CatalogID, out var resourceAsset))
			{
				ClearContent();
				return;
			}
			
			Title = resourceAsset.Preface.GetLocalizedString();
			Content = resourceAsset.Content.GetLocalizedString();
			Footer = resourceAsset.Closing.GetLocalizedString();

			// Cleared first so the previous mail's attachments don't accumulate.
			_attachmentsView.ClearContent();
			var currencyArray = model.CurrencyIDWithAmount;
			var itemArray = model.ItemIDWithAmount;
			if (currencyArray is { Length: > 0 })
			{
				Debug.Log($"[{nameof(MailDetailsPageUIViewModel)}] 첨부된 재화 가짓수 : {currencyArray.Length}");
				foreach (var currency in currencyArray)
				{
					// Only positive amounts are added.
					if (currency.Amount > 0)
						_attachmentsView.AddCurrency(currency.GetCurrency(), currency.Amount);
				}
			}
			if (itemArray is { Length: > 0 })
			{
				Debug.Log($"[{nameof(MailDetailsPageUIViewModel)}] 첨부된 아이템 가짓수 : {itemArray.Length}");
				foreach (var item in itemArray)
				{
					if (item.Amount > 0)
						_attachmentsView.AddItem(item.GetItemDefinition(), item.Amount);
				}
			}
			
			_attachmentsContainerView.SetActive(HasAttachment);
			UpdateKeyGuide();
		}

		/// <summary>
		/// Restarts both label scrollers each time the page finishes showing.
		/// </summary>
		protected override void View_OnShowCompleted(PageUIView sender)
		{
			// Text Scroll
			_titleScrollerView.StopScroll();
			_titleScrollerView.StartScroll();

			_footerScrollerView.StopScroll();
			_footerScrollerView.StartScroll();
		}

		/// <summary>
		/// Priority order: opened attachments, then a mail with attachments, then a plain mail.
		/// </summary>
		private void UpdateKeyGuide()
		{
			if (IsAttachmentShowing)
			{
				_view.SetKeyGuide(MailDetailsPageUIView.KeyGuideType.AttachmentsOpened);
				return;
			}

			if (HasAttachment)
			{
				_view.SetKeyGuide(MailDetailsPageUIView.KeyGuideType.AttachmentsMail);
				return;
			}

			_view.SetKeyGuide(MailDetailsPageUIView.KeyGuideType.NormalMail);
		}

		private void ClearContent()
		{
			Title = string.Empty;
			Content = string.Empty;
			Footer = string.Empty;
			_attachmentsView.ClearContent();
			_attachmentsContainerView.SetActive(HasAttachment);
		}

		#region View
		private void View_OnToggleItem()
		{
			if (!HasAttachment)
				return;
			
			IsAttachmentShowing = !IsAttachmentShowing;
		}

		private void View_OnReceiveItem()
		{
			if (!HasAttachment)
				return;

			// The first receive press only reveals the attachments.
			if (!IsAttachmentShowing)
			{
				IsAttachmentShowing = true;
				_onItemVisibilityChanged?.Invoke();
				return;
			}

			if (!MailBoxData.TryGetMailDataFromIndex(DataIndex, out var model, IsMigration))
				return;
			
			// Amounts are snapshotted before the claim so they can be compared with the model
			// afterwards.
			var originItemsAmount = model.ItemIDWithAmount?.Select(slot => slot.Amount).ToArray();
			var originCurrenciesAmount = model.CurrencyIDWithAmount?.Select(slot => slot.Amount).ToArray();
			// A successful call with isMail false leads to the not-enough-slot system message
			// below.
			if (!MailBoxData.TryReceiveMailItemAtIndex(DataIndex, out bool isMail, IsMigration))
				return;
			
			var isItemIncreaseInInventory = false;
			if (originItemsAmount != null)
			{
				// Stops at the first change: item amounts 3 and 2 becoming 0 and 2 set the flag at
				// index 0, and the currency loop then breaks at once.
				for (int i = 0; i < originItemsAmount.Length; i++)
				{
					if (isItemIncreaseInInventory)
						break;
					
					if (originItemsAmount[i] != model.ItemIDWithAmount[i].Amount)
						isItemIncreaseInInventory = true;
				}
			}
			if (originCurrenciesAmount != null)
			{
				for (int i = 0; i < originCurrenciesAmount.Length; i++)
				{
					if (isItemIncreaseInInventory)
						break;
					
					if (originCurrenciesAmount[i] != model.CurrencyIDWithAmount[i].Amount)
						isItemIncreaseInInventory = true;
				}
			}

			if (isItemIncreaseInInventory)
			{
				_onItemTransfered?.Invoke();
			}
			
			// Rebuilds the attachments from the updated model and hides the discard warning.
			Refresh();

			if (isMail)
			{
				if (!MailBoxData.TryGetMailAssetByCatalogID(model.CatalogID, out var resourceAsset))
					return;
				
				// Only event and box mails are removed after a claim; MailBoxMail stays in the
				// box.
				switch (resourceAsset.Type)
				{
					case MailAsset.MailType.MailBoxEventMail:
					case MailAsset.MailType.BoxMail:
						{
							if (!MailBoxData.TryRemoveMailAtIndex(DataIndex, IsMigration))
								break;
							// Kept because DataIndex now points at the next mail, so CloseMail
							// needs this asset for the close action.
							_removedMailAsset = resourceAsset;
							
							// With the list maintained the page stays open with the warning and
							// the list queues the discard; otherwise it closes at once as a
							// discard.
							if (MailBoxPageUIView.MaintainListForFollowContext)
							{
								_discardBoxWarningView.SetActive(true);
								_mailListViewModel.QueueDiscardMail(DataIndex, IsMigration);
							}
							else
							{
								CloseMail(true);
							}
						}
						break;
					case MailAsset.MailType.MailBoxMail:
						break;
				}
			}
			else
			{
				NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(StringTableResources.GetSystemMessage("NotEnoughSlot")));
			}
		}

		private void View_OnClose()
		{
			// A close press while attachments are shown only hides them.
			if (IsAttachmentShowing)
			{
				IsAttachmentShowing = false;
				_onItemVisibilityChanged?.Invoke();
				return;
			}
			
			// An active warning means a box mail was removed, so the close counts as a discard.
			CloseMail(_discardBoxWarningView.activeSelf);
		}

		public void CloseMail(bool isBoxDiscarded = false)
		{
			_titleScrollerView.StopScroll();
			_footerScrollerView.StopScroll();
			_view.Close();

			// Exactly one of the two close events is raised.
			if (isBoxDiscarded)
			{
				_onCloseWithDiscardBox?.Invoke();
			}
			else
			{
				_onCloseMail?.Invoke(); 
			}
			
			// The model is fetched before the coroutine so the mail's close action still runs from
			// the captured model after its index changes. A mail removed by its claim is no longer
			// at its index (the next mail is) and its asset is released, so the removed mail's own
			// asset, kept at the removal, runs its close action.
			var removedMailAsset = _removedMailAsset;
			_removedMailAsset = null;
			IMailModelSchema model = null;
			// With neither a removed asset nor a model at the index, no close action runs.
			if (removedMailAsset == null && !MailBoxData.TryGetMailDataFromIndex(DataIndex, out model, IsMigration))
				return;

			GlobalCoroutineRunner.StartCoroutine(Wrapper());
			IEnumerator Wrapper()
			{
				// Waits two frames before running the close action.
				yield return null;
				yield return null;

				var asset = removedMailAsset;
				if (asset == null && !MailBoxData.TryGetMailAssetByCatalogID(model.CatalogID, out asset))
					yield break;
				
				// IsNewMail is read when the coroutine resumes, not when CloseMail is called.
				asset.RunOnMailClosedAction(IsNewMail);
			}
		}
		#endregion
	}
}
