/*
 * A single cell of the mail list scroll view. When the scroll view updates its content, the cell
 * asks its parent presenter to fill it, and the presenter passes a model and its asset back
 * through UpdateFromModel. Setting State derives the received-today, read and has-item indicators.
 * Selecting the cell restarts its label scrolling and deselecting stops it, and ClearContent
 * resets every field so the cell can be reused.
 */
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.DialogueSystem;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.MailSystem;
using TalviNex.MailSystem.ModelSchema;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.MailBox.Views;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static TalviNex.MailSystem.Mail;
using static TalviNex.MailSystem.MailAsset;

namespace TalviNex.UI.MailBox.ViewModels
{
	public class MailListItemUIViewModel : FancyScrollItemUIViewModel<IMailListPresenter>, IMailListItemPresenter
	{
		/// <summary>
		/// Starts at -1 until an index is assigned.
		/// </summary>
		public int DataIndex { get; set; } = -1;
		public bool IsMigration { get; set; }
		/// <summary>
		/// Each set derives three flags; for example, Seen combined with ContainsItem gives read
		/// true, item icon shown and today icon hidden.
		/// </summary>
		public MailState State
		{
			get => _state;
			set
			{
				_state = value;
				IsReceivedToday = value.HasFlag(MailState.ReceivedToday);
				HaveRead = value.HasFlag(MailState.Seen);
				HasItem = value.HasFlag(MailState.ContainsItem);
			}
		}

		public bool IsReceivedToday
		{
			get => _isReceivedToday;
			set
			{
				_isReceivedToday = value;
				_isReceivedTodayIconView.SetActive(value);
			}
		}

		public bool HasItem
		{
			get => _hasItem;
			set
			{
				_hasItem = value;
				_hasItemIconView.gameObject.SetActive(value);
				// The parent is activated on every set, even when value is false.
				_hasItemIconView.parent.gameObject.SetActive(true);
			}
		}
		
		public bool HaveRead
		{
			get => _haveRead;
			set
			{
				_haveRead = value;
				_mailTypeView.SetReadState(value);
			}
		}
		
		public MailType? Type
		{
			get => _type;
			set
			{
				_type = value;
				// A null type disables the icon view and leaves the last icon in place.
				_mailTypeView.enabled = value.HasValue;
				if (value.HasValue)
					_mailTypeView.SetIcon(value.Value);
			}
		}

		public Sprite AuthorIcon
		{
			get => _authorIconView.sprite;
			set
			{
				_authorIconView.sprite = value;
				// Uses Unity's object-to-bool conversion, so a null sprite hides the image.
				_authorIconView.enabled = value;
			}
		}

		public string AuthorName
		{
			get => _authorLabelView.text;
			set => _authorLabelView.text = value;
		}

		public string Title
		{
			get => _titleLabelView.text;
			set => _titleLabelView.text = value;
		}

		private MailState _state;
		private bool _isReceivedToday;
		private bool _hasItem;
		private bool _haveRead;
		private MailType? _type;
		private bool _isSelected;
		[SerializeField] private MailTypeIconUIView _mailTypeView;
		[SerializeField] private TextMeshProUGUI _authorLabelView;
		[SerializeField] private TextScroller _authorLabelScrollerView;
		[SerializeField] private Image _authorIconView;
		[SerializeField] private TextMeshProUGUI _titleLabelView;
		[SerializeField] private TextScroller _titleLabelScrollerView;
		[SerializeField] private GameObject _isReceivedTodayIconView;
		[SerializeField] private Transform _hasItemIconView;

		protected override void OnUpdateContent()
		{
			// The parent fills this cell through OnCellUpdate, passing this instance.
			ParentPresenter.OnCellUpdate(this);
		}

		protected override void OnUpdatePosition(float position)
		{ }

		protected override void OnSelect()
		{
			StopTextScroll();
			// Any running scroll is stopped before both labels start again.
			StartTextScroll();
		}

		protected override void OnDeselect()
		{
			StopTextScroll();
		}

		private void StartTextScroll()
		{
			_authorLabelScrollerView.StartScroll();
			_titleLabelScrollerView.StartScroll();
		}

		private void StopTextScroll()
		{
			_authorLabelScrollerView.StopScroll();
			_titleLabelScrollerView.StopScroll();
		}

		public override void ClearContent()
		{
			Type = null;
			State = MailState.None;
			AuthorIcon = null;
			AuthorName = string.Empty;
			Title = string.Empty;
			HasItem = false;
			// Must follow HasItem = false, because that setter reactivates the parent.
			_hasItemIconView.parent.gameObject.SetActive(false);
			
			_authorLabelScrollerView.StopScroll();
			_titleLabelScrollerView.StopScroll();
		}

		public void UpdateFromModel(IMailModelSchema model, MailAsset resourceAsset)
		{
			State = model.State;
			Type = resourceAsset.Type;
			// Takes the first actor whose key equals the author, or null, which leaves the icon
			// hidden.
			var actor = ContentDatabaseHandler.QueryUniqueKeyTable<string, ActorResource>(kvPair => kvPair.key == resourceAsset.Author).FirstOrDefault();
			AuthorIcon = actor?.Icon;
			AuthorName = StringTableResources.GetActorName(resourceAsset.Author);
			Title = resourceAsset.Preface.GetLocalizedString();
		}
	}
}
