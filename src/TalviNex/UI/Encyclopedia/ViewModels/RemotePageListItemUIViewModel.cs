/*
 * One cell of the remote page's scrolling list, showing an entry's name, icon, rank icon, unread
 * marker and a cover for undiscovered entries. Each property stores its value and refreshes its
 * view at once. Unlock state gates the others, so a locked cell shows the undiscovered icon, rank
 * index -1 and no unread marker. The parent presenter fills cells through OnUpdateContent;
 * ClearContent resets them.
 */
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Encyclopedia.ViewModels
{
    public class RemotePageListItemUIViewModel : FancyScrollItemUIViewModel<IRemotePageListPresenter>, IRemotePageListItemPresenter
    {
        [SerializeField]
        string _name;
        [SerializeField]
        Sprite _icon;
        [SerializeField]
        int _rank;
        [SerializeField]
        bool _isNotified;
        [SerializeField]
        bool _isUnlocked;
        [SerializeField]
        Sprite _undiscoveredIcon;

        [SerializeField]
        TMPro.TextMeshProUGUI _nameView;
        [SerializeField]
        TextScroller _nameScrollerView;
        [SerializeField]
        Image _iconView;
        [SerializeField]
        UnreadIndicatorUIView _unreadIndicatorView;
        [SerializeField]
        IndexedImageUIViewModel _rankIconViewModel;
        [SerializeField]
        GameObject _undiscoveredCoverView;

        [FormerlySerializedAs("_onContentUpdated")]
        [SerializeField]
        UnityEvent<string> _onIDChanged = new UnityEvent<string>();

        public string ID { get; set; }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                
                if (_nameView)
                {
                    _nameView.text = value;
                }
            }
        }
        
        public Sprite Icon
        {
            get => _icon;
            set
            {
                _icon = value;
                UpdateIcon();
            }
        }

        public int Rank
        {
            get => _rank;
            set
            {
                // A locked cell sends -1 to the rank icon whatever the stored rank; the stored
                // rank is applied once IsUnlocked becomes true.
                _rank = value;
                // rank 뷰모델이 있을경우
                if (_rankIconViewModel)
                {
                    _rankIconViewModel.Index = IsUnlocked ? Rank : -1;        
                }                
            }
        }

        public int DataIndex { get; set; } = -1;

        public bool IsNotified
        {
            get => _isNotified; 
            set
            {
                _isNotified = value;
                
                if (_unreadIndicatorView)
                {
                    // The marker needs both unlocked and notified.
                    _unreadIndicatorView.gameObject.SetActive(IsUnlocked && _isNotified);
                }                
            }
        }

        public bool IsUnlocked
        {
            get => _isUnlocked;
            set
            {
                // Setting this re-derives the cover, unread marker, icon and rank icon, since
                // those setters read IsUnlocked and may have run while it was stale.
                _isUnlocked = value;             
                _undiscoveredCoverView.gameObject.SetActive(!value);
                _unreadIndicatorView.gameObject.SetActive(IsUnlocked && IsNotified);
                UpdateIcon();
                
                // rank 뷰모델이 있을경우
                if (_rankIconViewModel)
                {
                    _rankIconViewModel.Index = IsUnlocked ? Rank : -1;
                }

            }
        }

        protected override void OnValidate()
        {
            base.OnValidate();
            
            // In edit mode only, inspector edits go through the setters so the views preview the
            // serialized values.
            if (!Application.isPlaying)
            {
                Name = _name;
                Icon = _icon;
                Rank = _rank;
                IsNotified = _isNotified;
                IsUnlocked = _isUnlocked;
            }
        }

        protected override void OnUpdateContent()
        {
            // The presenter fills this cell first, so listeners receive the new ID.
            ParentPresenter.OnCellUpdate(this);
            
            _onIDChanged?.Invoke(ID);
        }

        public override void ClearContent()
        {
            // Returns to an empty, locked, unnotified state; with Rank -1 and IsUnlocked false the
            // rank icon gets -1.
            ID = string.Empty;
            Name = string.Empty;
            Icon = _undiscoveredIcon;
            Rank = -1;
            IsNotified = false;
            IsUnlocked = false;
            _nameScrollerView.Initialize();
        }

        public void UpdateFromModel(IEncyclopediaContentModelSchema model)
        {
            ID = model.ID;
            Name = model.Name;
            Icon = model.Icon;
            Rank = model.CurrentRank;
            // An entry counts as unread when it was just unlocked or has been updated.
            IsNotified = model.IsUnlockedNow || model.IsUpdated;
            // Set last so the cover, marker, icon and rank icon use this model's unlock state
            // rather than the previous one.
            IsUnlocked = model.IsUnlocked;
            _nameScrollerView.Initialize();
        }
        
        void UpdateIcon()
        {
            // Locked cells, and unlocked ones without an icon, show the undiscovered icon.
            Sprite targetSprite = IsUnlocked ? Icon : null;
            
            if(!targetSprite)
            {
                // Icon이 없으면 언락되지 않았다고 판단.
                targetSprite = _undiscoveredIcon;
            }
            
            // Resizing and recentering happen only when the sprite changes, so repeated refreshes
            // leave the layout alone.
            if (_iconView && _iconView.sprite != targetSprite)
            {
                _iconView.sprite = targetSprite;
                _iconView.SetPixelNativeSize(16f);
                _iconView.rectTransform.anchoredPosition = Vector2.zero;
            }
        }

        protected override void OnSelect()
        {
            // The name scrolls only while the cell is selected.
            _nameScrollerView.StartScroll();
        }

        protected override void OnDeselect()
        {
            _nameScrollerView.StopScroll();
        }
    }
}
