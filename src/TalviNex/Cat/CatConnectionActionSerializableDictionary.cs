/*
 * A serializable map from an action to its neighbour actions.
 */
using TalviNex.Cat;

namespace TalviNex.Cat
{
    [System.Serializable]
    public class CatConnectionActionSerializableDictionary : SerializableDictionary <CatActionDataAsset.CatAction, CatActionGroup>
    {
    }
}
