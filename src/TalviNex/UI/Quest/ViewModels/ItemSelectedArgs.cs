/*
 * Pairs an accordion item ID with a quest item ID; two instances are equal when both strings
 * match.
 */
using System;

namespace TalviNex.UI.Quest.ViewModels
{
    public class ItemSelectedArgs
    {
        public string AccordionItemID = String.Empty;
        public string QuestItemID = String.Empty;

        public override bool Equals(object obj)
        {
            return obj is ItemSelectedArgs other && Equals(other);
        }

        protected bool Equals(ItemSelectedArgs other)
        {
            return AccordionItemID == other.AccordionItemID && QuestItemID == other.QuestItemID;
        }

        public bool IsSelectedAccordion(string currentId)
        {
            // This resolves to the static object.Equals, which compares the two strings by value
            // and returns true when both are null.
            return Equals(AccordionItemID, currentId);
        }
    }
}
