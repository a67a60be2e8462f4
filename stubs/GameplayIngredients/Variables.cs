// Stand-in for the GameplayIngredients.Variables namespace (GameplayIngredients): the game imports it and uses nothing from it; an internal marker class makes the namespace exist for the game assembly.
namespace GameplayIngredients.Variables { internal static class ImportedNamespace { } }
