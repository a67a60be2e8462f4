using System;
using System.Collections.Generic;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// One character's own present preferences, laid over the table's general ones.
    /// </summary>
    [Serializable]
    public class CharacterPresentInfos
    {
        public string CharacterId;
        public List<PresentCategoryInfo> CategoryInfos = new List<PresentCategoryInfo>();
        public List<PresentDefinitionInfo> PresentInfos = new List<PresentDefinitionInfo>();
    }
}
