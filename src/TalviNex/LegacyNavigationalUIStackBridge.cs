/*
 * Wraps a single Selectable as a navigation-stack group, so a legacy UI can be opened, closed,
 * focused and updated through the stack. Each stack callback is relayed to an inspector-editable
 * UnityEvent. Initialize has to supply the stack before Open or Close, which push and pop the
 * bridge on it, and IsOpened guards both against repeated calls.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex
{
	public class LegacyNavigationalUIStackBridge : Selectable, INavigationalUiGroup, IUiIdentifier, IRetractableUI
	{
		[field: SerializeField]
		public string UiIdentifier { get; private set; }
		
		[SerializeField]
		UnityEvent       _onOpen        = new();    public event UnityAction    OnOpen        { add => _onOpen.AddListener(value);        remove => _onOpen.RemoveListener(value); }
		[SerializeField]
		UnityEvent       _onClose       = new();    public event UnityAction    OnClose       { add => _onClose.AddListener(value);       remove => _onClose.RemoveListener(value); }
		[SerializeField]
		UnityEvent<float>_onUpdate      = new();    public event UnityAction<float> OnUpdate      { add => _onUpdate.AddListener(value);      remove => _onUpdate.RemoveListener(value); }
		[SerializeField]
		UnityEvent       _onAcquireFocus= new();    public event UnityAction    OnAcquireFocus{ add => _onAcquireFocus.AddListener(value);remove => _onAcquireFocus.RemoveListener(value); }
		[SerializeField]
		UnityEvent       _onLooseFocus  = new();    public event UnityAction    OnLooseFocus  { add => _onLooseFocus.AddListener(value);  remove => _onLooseFocus.RemoveListener(value); }

		/// <summary>
		/// The bridge is its own first and last selection, so focusing the group always lands on
		/// this Selectable.
		/// </summary>
		Selectable      INavigationalUiGroup.FirstSelection                 => this;
		Selectable      INavigationalUiGroup.LastSelection                  => this;
		public bool     IsOpened { get; private set; }

		NavigationalUIStack _uiStack;
		
		#region INavigationalUiGroup
		public void Initialize(NavigationalUIStack uiStack) => _uiStack = uiStack;
		
		public void UpdateNavigationalUiGroup(float deltaTime)  => _onUpdate.Invoke(deltaTime);

		public void OnAcquireNavigationFocus()                  => _onAcquireFocus.Invoke();

		public void OnLooseNavigationFocus()                    => _onLooseFocus.Invoke();
		
		public void Open()
		{
			if (IsOpened) return;

			IsOpened = true;
			// Listeners run before the stack is told, and they already see IsOpened as true.
			_onOpen.Invoke();
			_uiStack.Open(this);
		}

		public void Close()
		{
			if (!IsOpened) return;

			IsOpened = false;
			// OnClose listeners run before the bridge is popped, while IsOpened already reads
			// false.
			_onClose.Invoke();
			_uiStack.Close(this);
		}
		#endregion
	}
}
