/*
 * Synchronous save and load contract, called by AutoSaveApplier.
 */
namespace TalviNex.Save
{
    public interface ISaveSession
    {
        void Save();
        void Load();
    }
}
