// Stand-in for GameplayIngredients.Logic.LogicBase (GameplayIngredients): base of callables that branch to other callables.
namespace GameplayIngredients.Logic
{
    public abstract class LogicBase : Callable
    {
    }
}
