/*
 * Base for NPC table records, giving each one the serialized NPC ID that NPCContentTableBase
 * searches on.
 */
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public abstract class NPCTableFieldBase
    {
        [SerializeField]
        protected internal string _npcID;
    }
}
