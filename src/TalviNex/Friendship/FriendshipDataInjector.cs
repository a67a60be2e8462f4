/*
 * On Start, loads the friendship table of type T and passes its character list, tagged with the
 * subclass's Type, to the IFriendshipDataInject handlers on the assigned GameObject. Subclasses
 * only choose T and Type.
 */
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Friendship
{
    public abstract class FriendshipDataInjector<T> : MonoBehaviour where T : FriendshipTable
    {
        [SerializeField] private GameObject _dataContainerGameObject;

        protected abstract FriendshipData.DataType Type { get; }
        
        private void Start()
        {
            InjectFriendshipTable();
        }

        protected void InjectFriendshipTable()
        {
            var table = ContentDatabaseHandler.GetTable<T>();
            
            // ExecuteEvents calls the handlers on that GameObject itself, passing null event data,
            // so nothing happens if that object has no such handler.
            ExecuteEvents.Execute<IFriendshipDataInject>(
                _dataContainerGameObject,
                null,
                (handler, data) =>
                {
                    handler.Inject(table.Characters, Type);
                });
        }
    }
}
