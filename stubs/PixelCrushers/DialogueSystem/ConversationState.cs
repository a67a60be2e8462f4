// Stand-in for PixelCrushers.DialogueSystem.ConversationState (Dialogue System): the current subtitle and the entries that can follow it.
namespace PixelCrushers.DialogueSystem
{
    public class ConversationState
    {
        public Subtitle subtitle;
        public Response[] npcResponses;
        public Response[] pcResponses;
        public bool isGroup;

        public ConversationState(Subtitle subtitle, Response[] npcResponses, Response[] pcResponses, bool isGroup = false)
        {
            this.subtitle = subtitle;
            this.npcResponses = npcResponses ?? new Response[0];
            this.pcResponses = pcResponses ?? new Response[0];
            this.isGroup = isGroup;
        }

        public bool hasNPCResponse => npcResponses.Length > 0;
        public bool hasPCResponses => pcResponses.Length > 0;
        public bool hasAnyResponses => hasNPCResponse || hasPCResponses;
        public Response firstNPCResponse => hasNPCResponse ? npcResponses[0] : null;
    }
}
