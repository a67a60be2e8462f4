/*
 * Coroutine-style save and load contract, run through OrderableOperation.
 */
using System.Collections;

namespace TalviNex.Save
{
    public interface ISavable
    {
        IEnumerator Save();
        IEnumerator Load();
    }
}
