// Stand-in for the GameplayIngredients.Variables namespace (GameplayIngredients): the game imports it and uses nothing from it.
namespace GameplayIngredients.Variables { }
