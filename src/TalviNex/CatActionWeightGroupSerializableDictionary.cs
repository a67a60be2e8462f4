/*
 * Maps each cat action to its weight data set group through a serializable dictionary type with
 * fixed type arguments.
 */
using TalviNex.Cat;

namespace TalviNex
{
    [System.Serializable]
    public class CatActionWeightGroupSerializableDictionary : SerializableDictionary<CatActionDataAsset.CatAction, CatActionDataAsset.CatActionWeightDataSetGroup> { }
}
