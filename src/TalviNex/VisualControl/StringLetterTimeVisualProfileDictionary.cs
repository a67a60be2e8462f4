/*
 * Concrete, serializable string-to-LetterTimeDefinedVisualPresets dictionary type, used as a
 * ZoneVisual field.
 */
using System;

namespace TalviNex.VisualControl
{

    [Serializable]
    public class StringLetterTimeVisualProfileDictionary : SerializableDictionary<string, LetterTimeDefinedVisualPresets> { }

}
