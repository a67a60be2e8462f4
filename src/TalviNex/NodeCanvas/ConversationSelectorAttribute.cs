/*
 * Empty ParadoxNotion drawer attribute, placed on the conversation title fields of the dialogue
 * tasks.
 */
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas {
    public class ConversationSelectorAttribute : DrawerAttribute {
    }
}
