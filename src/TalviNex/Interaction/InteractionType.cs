/*
 * Bit values for interaction kinds. InteractionType tags a single Interactable, while the Flags
 * filter lets a module accept several kinds. Search ANDs the two as ints, so members with matching
 * names must keep the same bit.
 */
using UnityEngine;

namespace TalviNex.Interaction
{
    public enum InteractionType
    {
        Default = 1 << 0,
        Dialogue = 1 << 1,
        CraftMachine = 1 << 2,
        DropItem = 1 << 3,
        Hand = 1 << 4,
        Net = 1 << 5,
        Pickaxe = 1 << 6,
        Quil = 1 << 7,
        Identify = 1 << 8,
        Trowel = 1 << 9
    }

    [System.Flags]
    public enum InteractionTypeFilter
    {
        Default = 1 << 0,
        Dialogue = 1 << 1,
        CraftMachine = 1 << 2,
        DropItem = 1 << 3,
        Hand = 1 << 4,
        Net = 1 << 5,
        Pickaxe = 1 << 6,
        Quil = 1 << 7,
        Identify = 1 << 8,
        Trowel = 1 << 9
    }

}
