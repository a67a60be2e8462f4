// Stand-in for PixelCrushers.DialogueSystem.CharacterInfo (Dialogue System): a conversation participant, and the registry of actor transforms.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public enum CharacterType { NPC, PC }

    public class CharacterInfo
    {
        public int id;
        public string nameInDatabase;
        public string Name;
        public CharacterType characterType;
        public Transform transform;

        public bool isPlayer => characterType == CharacterType.PC;
        public bool isNPC => characterType == CharacterType.NPC;

        public CharacterInfo(int id, string nameInDatabase, Transform transform, CharacterType characterType)
        {
            this.id = id;
            this.nameInDatabase = nameInDatabase;
            Name = nameInDatabase;
            this.transform = transform;
            this.characterType = characterType;
        }

        static readonly Dictionary<string, List<Transform>> s_registered = new Dictionary<string, List<Transform>>();

        public static void RegisterActorTransform(string actorName, Transform actorTransform)
        {
            if (string.IsNullOrEmpty(actorName) || actorTransform == null) return;
            if (!s_registered.TryGetValue(actorName, out var list)) s_registered[actorName] = list = new List<Transform>();
            if (!list.Contains(actorTransform)) list.Add(actorTransform);
        }

        public static void UnregisterActorTransform(string actorName, Transform actorTransform)
        {
            if (actorName != null && s_registered.TryGetValue(actorName, out var list)) list.Remove(actorTransform);
        }

        public static Transform GetRegisteredActorTransform(string actorName)
        {
            if (actorName == null || !s_registered.TryGetValue(actorName, out var list)) return null;
            list.RemoveAll(t => t == null);
            return list.Count > 0 ? list[0] : null;
        }
    }
}
