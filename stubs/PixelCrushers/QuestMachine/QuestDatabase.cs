// Stand-in for PixelCrushers.QuestMachine.QuestDatabase (Quest Machine): an asset listing quest assets.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.QuestMachine
{
    public class QuestDatabase : ScriptableObject
    {
        public List<Quest> questAssets = new List<Quest>();
    }
}
