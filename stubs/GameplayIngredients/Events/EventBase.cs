// Stand-in for GameplayIngredients.Events.EventBase (GameplayIngredients): base of components that call callables when something happens.
using UnityEngine;

namespace GameplayIngredients.Events
{
    public abstract class EventBase : MonoBehaviour
    {
    }
}
