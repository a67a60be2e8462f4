/*
 * Marks credit row presenters whose bottom spacing can be set.
 */
using UnityEngine;
using TalviNex.UI.Core.UVMP.Shared;

namespace TalviNex.UI.Credits.ViewModels
{
    public interface ICreditRowPresenter : IPresenter
    {
        int BottomSpace { get; set; }
    }
}
