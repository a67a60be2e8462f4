// Stand-in for PixelCrushers.DialogueSystem.Wrappers.DialogueSystemController (Dialogue System): the Dialogue Manager component as placed in scenes.
namespace PixelCrushers.DialogueSystem.Wrappers
{
    public class DialogueSystemController : PixelCrushers.DialogueSystem.DialogueSystemController
    {
    }
}
