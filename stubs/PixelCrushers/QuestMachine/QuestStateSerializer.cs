// Stand-in for PixelCrushers.QuestMachine.QuestStateSerializer (Quest Machine): a quest's state and node states as bytes.
using System.IO;
using System.Text;

namespace PixelCrushers.QuestMachine
{
    public static class QuestStateSerializer
    {
        /// <summary>
        /// Only the quest state, the HUD flag and the node states are written, whereas Quest
        /// Machine's serializer also saves counter values.
        /// </summary>
        public static byte[] Serialize(Quest quest)
        {
            using var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write((int)quest.GetState());
                writer.Write(quest.showInTrackHUD);
                writer.Write(quest.nodeList.Count);
                foreach (var node in quest.nodeList)
                {
                    writer.Write(node.id.value ?? string.Empty);
                    writer.Write((int)node.GetState());
                }
            }
            return stream.ToArray();
        }

        public static void DeserializeInto(Quest quest, byte[] bytes, bool deserializeGameValueOverrides = false)
        {
            if (quest == null || bytes == null || bytes.Length == 0) return;
            using var reader = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8);
            quest.SetStateRaw((QuestState)reader.ReadInt32());
            quest.showInTrackHUD = reader.ReadBoolean();
            var count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var nodeID = reader.ReadString();
                var state = (QuestNodeState)reader.ReadInt32();
                quest.GetNode(nodeID)?.SetStateRaw(state);
            }
        }
    }
}
