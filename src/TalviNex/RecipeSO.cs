using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A recipe asset, known to the recipe table by its ID.
    /// </summary>
    public class RecipeSO : ScriptableObject
    {
        public uint ID;
    }
}
