/*
 * Feeds one credit column from a CreditNamesModel, which is a serializable role name plus a list
 * of names. The column has no labels of its own. RoleText and NameTexts forward to the assigned
 * NameCreditColumnListContainerUIViewModel and read as null when none is assigned. SetContent sets
 * the role before the names, and ClearContent resets both.
 */
using System.Collections.Generic;
using UnityEngine;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Credits.ViewModels
{
    [System.Serializable]
    public class CreditNamesModel
    {
        [field: SerializeField] public string RoleName { get; set; }
        /// <summary>
        /// Names can only be appended through AddName and are exposed read-only through Names.
        /// </summary>
        [SerializeField] private List<string> _names = new List<string>();
        public IReadOnlyList<string> Names => _names;

        public void AddName(string name)
            => _names.Add(name);
    }
    
    public class NameCreditColumnUIViewModel : 
        ListContainerItemUIViewModel<CreditNamesModel>
    {
        #region - ViewModel Values -
        [SerializeField] private NameCreditColumnListContainerUIViewModel _columnListContainerViewModel;

        public string RoleText
        {
            get => _columnListContainerViewModel ? _columnListContainerViewModel.RoleText : null;
            set
            {
                if (_columnListContainerViewModel)
                    _columnListContainerViewModel.RoleText = value;
            }
        }

        public IReadOnlyList<string> NameTexts
        {
            get => _columnListContainerViewModel ? _columnListContainerViewModel.ModelList : null;
            set
            {
                if (!_columnListContainerViewModel)
                    return;
                
                // A null list unloads the container's data; any other list, including an empty
                // one, is passed to SetData.
                if (value == null)
                    _columnListContainerViewModel.UnloadData();
                else
                    _columnListContainerViewModel.SetData(value);
            }
        }
        #endregion
        
        #region - ListContainerItemUIViewModel<CreditNamesModel> -
        protected override void BindViews() { }
        protected override void UnbindViews() { }
        
        public override void ClearContent()
        {
            // Through the container's RoleText setter, a null role also hides the role label and
            // centres the names.
            RoleText = null;
            NameTexts = null;
        }
        
        public override void SetContent(CreditNamesModel itemModel)
        {
            RoleText = itemModel.RoleName;
            NameTexts = itemModel.Names;
        }
        #endregion
    }
}
