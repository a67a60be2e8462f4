// Stand-in for GameplayIngredients.Actions.ActionBase (GameplayIngredients): base of callable actions.
namespace GameplayIngredients.Actions
{
    public abstract class ActionBase : Callable
    {
    }
}
