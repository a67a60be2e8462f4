// Stand-in for GameplayIngredients.Callable (GameplayIngredients): a component run by name with an instigator; Call runs a chain of them.
using UnityEngine;

namespace GameplayIngredients
{
    public abstract class Callable : MonoBehaviour
    {
        public string Name;

        public abstract void Execute(GameObject instigator = null);

        public virtual string GetDefaultName() => GetType().Name;

        public static void Call(Callable[] calls, GameObject instigator = null)
        {
            if (calls == null) return;
            foreach (var call in calls) Call(call, instigator);
        }

        public static void Call(Callable call, GameObject instigator = null)
        {
            if (call != null) call.Execute(instigator);
            else Debug.LogError("Cannot execute call: Null or Missing");
        }
    }
}
