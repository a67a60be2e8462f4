/*
 * Supplies cat friendship data by binding the generic injector to CatFriendshipTable and the Cat
 * type.
 */
using TalviNex.Friendship;

namespace TalviNex.Friendship
{
    public class CatFriendshipDataInjector : FriendshipDataInjector<CatFriendshipTable>
    {
        protected override FriendshipData.DataType Type => FriendshipData.DataType.Cat;
    }
}
