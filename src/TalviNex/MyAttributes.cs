/*
 * Empty field marker attributes that carry no data or logic of their own.
 */
using UnityEngine;

namespace TalviNex
{
    public class ItemDefinitionAttribute : PropertyAttribute
    {
    }

    public class CurrencyAttribute : PropertyAttribute
    {
    }
}
