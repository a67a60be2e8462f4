/*
 * Represents one received mail with its attached items and currencies, plus a flag set tracking
 * seen, has-attachments and received-today. It is built either from a MailAsset, copying each
 * attachment into a new name-with-amount entry, or from ready-made arrays. Receive moves the
 * remaining attachments into the player's inventory and lowers the stored amounts, so a partial
 * claim can be finished by a later call.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core;
using TalviNex.MailSystem.ModelSchema;
using UnityEngine;

namespace TalviNex.MailSystem
{
  [System.Serializable]
  public class Mail : IReceivable, IMailModelSchema
  {
    /// <summary>
    /// Bit flags, so several states combine; ContainsItem stays set until Receive reports
    /// everything claimed.
    /// </summary>
    [System.Flags]
    public enum MailState
    {
      None = 0,
      Seen = 1 << 0,
      ContainsItem = 1 << 1,
      ReceivedToday = 1 << 2,
    }

    [field: SerializeField] public MailState State { set; get; }
    [field: SerializeField] public string CatalogID { get; internal set; }
    [field: SerializeField] public ItemDefinitionNameWithAmount[] ItemIDWithAmount { get; set; }
    [field: SerializeField] public CurrencyNameWithAmount[] CurrencyIDWithAmount { get; set; }

    public Mail(string catalogID, MailAsset mailAsset)
    {
      CatalogID = catalogID;
      State = MailState.None;
      
      // Items or currencies alone are enough to set ContainsItem; a null or empty list on the
      // asset leaves the matching array null.
      if (mailAsset.AttachedItems != null && mailAsset.AttachedItems.Length > 0)
      {
        ItemIDWithAmount = new ItemDefinitionNameWithAmount[mailAsset.AttachedItems.Length];

        for (int i = 0; i < ItemIDWithAmount.Length; i++)
        {
          ItemIDWithAmount[i] = new ItemDefinitionNameWithAmount(mailAsset.AttachedItems[i]);
        }

        State |= MailState.ContainsItem;
      }
      
      if (mailAsset.AttachedCurrencies != null && mailAsset.AttachedCurrencies.Length > 0)
      {
        CurrencyIDWithAmount = new CurrencyNameWithAmount[mailAsset.AttachedCurrencies.Length];

        for (int i = 0; i < CurrencyIDWithAmount.Length; i++)
        {
          CurrencyIDWithAmount[i] = new CurrencyNameWithAmount(mailAsset.AttachedCurrencies[i]);
        }

        State |= MailState.ContainsItem;
      }

      State |= MailState.ReceivedToday;
    }

    public Mail(string catalogID, ItemDefinitionNameWithAmount[] itemIDWithAmount, CurrencyNameWithAmount[] currencyIDWithAmount)
    {
      CatalogID = catalogID;
      State = MailState.None;

      // Both arrays must be non-null because Length is read on each; two empty arrays leave
      // ContainsItem unset.
      if (itemIDWithAmount.Length != 0 || currencyIDWithAmount.Length != 0)
      {
        State |= MailState.ContainsItem;
      }

      ItemIDWithAmount = itemIDWithAmount;
      CurrencyIDWithAmount = currencyIDWithAmount;

      State |= MailState.ReceivedToday;
    }

    /// <returns>모두 수령했는지</returns>
    public virtual bool Receive()
    {
      bool isItemAllReceived = true;

      // Item
      if (ItemIDWithAmount is { Length: > 0 })
      {
        foreach (var itemIDWithAmount in ItemIDWithAmount)
        {
          if (itemIDWithAmount.Amount > 0)
          {
            ItemInfo itemInfo = new ItemInfo(itemIDWithAmount.GetItemDefinition(), itemIDWithAmount.Amount);

            // CanAddItem decides how much of the stack is offered, and only the count AddItem
            // returns is subtracted: with 10 attached and 6 added, Amount becomes 4, the mail is
            // not fully received, and the remainder waits for another call.
            int amount = InventoryUtility.CanAddItem(null, itemInfo);
            ItemInfo addingItemInfo = new ItemInfo(itemInfo, amount);
            itemIDWithAmount.Amount -= InventoryUtility.AddItem(InventoryUtility.PlayerInventory, addingItemInfo);

            if (itemIDWithAmount.Amount > 0)
              isItemAllReceived = false;
          }
        }
      }

      // Currency
      if (CurrencyIDWithAmount is { Length: > 0 })
      {
        foreach (var currencyIDWithAmount in CurrencyIDWithAmount)
        {
          if (currencyIDWithAmount.Amount > 0)
          {
            // Currency is given in full and zeroed, so it never stops the mail from counting as
            // fully received.
            InventoryUtility.GiveCurrency(new(currencyIDWithAmount.GetCurrency(), currencyIDWithAmount.Amount));
            currencyIDWithAmount.Amount = 0;
          }
        }
      }

      // Only ContainsItem is cleared; Seen and ReceivedToday are left as they were.
      if (isItemAllReceived)
      {
        State &= ~MailState.ContainsItem;
      }

      return isItemAllReceived;
    }
  }
}
