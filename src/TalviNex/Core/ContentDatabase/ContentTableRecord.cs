/*
 * Base for records keyed by TKey; deconstructs into the ID and the record as the requested type.
 */
namespace TalviNex.Core.ContentDatabase
{
    public abstract class ContentTableRecord<TKey>
    {
        public abstract TKey ID { get; internal set; }

        public void Deconstruct<TRecord>(out TKey id, out TRecord record) where TRecord : ContentTableRecord<TKey>
        {
            id = ID;
            // Null when this record is not a TRecord.
            record = this as TRecord;
        }
    }
}
