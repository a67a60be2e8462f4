using System;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP;
using UnityEngine;

namespace TalviNex.UI.Note.ViewModels
{
    /// <summary>
    /// The key hints at the bottom of the notebook: one group per kind of page, the one for the page shown.
    /// </summary>
    public class NoteKeyGuideGroupUIViewModel : UIViewModel
    {
        [Serializable]
        public enum KeyGuideGroupType
        {
            Cat,
            Fishing,
        }

        [Serializable]
        private class Entry
        {
            public KeyGuideGroupType Type;
            public KeyGuideGroup Group;
        }

        [SerializeField] private List<Entry> _keyGuideGroups = new List<Entry>();

        protected override void BindViews()
        {
        }

        /// <summary>
        /// Hides every group when unbound so no hint stays on screen.
        /// </summary>
        protected override void UnbindViews()
        {
            foreach (var entry in _keyGuideGroups)
            {
                if (entry.Group)
                    entry.Group.Hide();
            }
        }

        /// <summary>
        /// Shows the group of the type and hides the others.
        /// </summary>
        public void ChangeKeyGuideGroup(KeyGuideGroupType keyGuideGroupType)
        {
            foreach (var entry in _keyGuideGroups)
            {
                if (!entry.Group)
                    continue;

                if (entry.Type == keyGuideGroupType)
                    entry.Group.Show();
                else
                    entry.Group.Hide();
            }
        }
    }
}
