using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Note.Views
{
    /// <summary>
    /// The notebook's page; its category pages show and hide inside it.
    /// </summary>
    public class NotePageUIView : PageUIView
    {
    }
}
