/*
 * Contract for receiving character friendship entries tagged with a data type; it extends
 * IEventSystemHandler.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace TalviNex.Friendship
{
    public interface IFriendshipDataInject : IEventSystemHandler
    {
        void Inject(IEnumerable<CharacterFriendshipDataField> data, FriendshipData.DataType type);
    }
}
