/*
 * Defines a read-only view of a mail: its state flags, catalog ID and attached item and currency
 * amounts.
 */
namespace TalviNex.MailSystem.ModelSchema
{
    public interface IMailModelSchema
    {
        Mail.MailState              State             { get; }
        string                      CatalogID         { get; }
        ItemDefinitionNameWithAmount[] ItemIDWithAmount  { get; }
        CurrencyNameWithAmount[]       CurrencyIDWithAmount { get; }
    }
}
