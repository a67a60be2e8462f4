/*
 * Names three quest groups, numbered from 1, so the default value 0 matches no member.
 */
using UnityEngine;

namespace TalviNex
{
    public enum QuestGroupCategory
    {
        QuestGroupMain = 1,
        QuestGroupNpc = 2,
        QuestGroupSide = 3
    }
}
