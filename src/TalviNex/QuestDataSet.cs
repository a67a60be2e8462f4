/*
 * Abstract per-NPC base holding the NPC name and two serialized ID lists: the quests offered and
 * the quests already read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public abstract class QuestDataSet
    {
        #region Fields

        [SerializeField] private List<string> _questIDList = new();
        [SerializeField] private List<string> _alreadyReadQuestIDList = new();

        #endregion

        #region Properties

        public string NPCName;

        /// <summary>
        /// ??= recreates the list if serialization left it null, so callers never receive null.
        /// </summary>
        public List<string> QuestIDList => _questIDList ??= new List<string>();

        public List<string> AlreadyReadQuestIDList => _alreadyReadQuestIDList ??= new List<string>();

        #endregion
    }
}
