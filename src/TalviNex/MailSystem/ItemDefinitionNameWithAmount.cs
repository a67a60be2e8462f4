/*
 * Stores an item definition as its name plus an amount in a serializable form, and looks the
 * ItemDefinition up again by that name when needed.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Utilities;

namespace TalviNex.MailSystem
{
    [System.Serializable]
    public class ItemDefinitionNameWithAmount : ObjectWithAmount<string>
    {
        /// <summary>
        /// Keeps only the definition's name, not the object.
        /// </summary>
        public ItemDefinitionNameWithAmount(ObjectWithAmount<ItemDefinition> data)
            : base(data.Object.name, data.Amount)
        {
        }

        public ItemDefinitionNameWithAmount(string name, int amount) : base(name, amount)
        {
        }

        public ItemDefinition GetItemDefinition()
        {
            return InventorySystemManager.GetItemDefinition(Object);
        }
    }
}
