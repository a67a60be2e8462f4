/*
 * Extends the storage box UI so that display-table extra data sets its localized title.
 */
using UnityEngine;
using UnityEngine.Localization.Components;

namespace TalviNex
{
    public class DisplayTableUI : ItemStorageBoxUI
    {
        [SerializeField] private LocalizeStringEvent _tableTitle;
        public override void ReceiveExtraData(IUIData data)
        {
            // Any other data type leaves the title as it was.
            if (data is DisplayTable.ExtraData)
            {
                var e = (DisplayTable.ExtraData)data;
                _tableTitle.StringReference = e.TableTitle;
            }
        }
    }
}
