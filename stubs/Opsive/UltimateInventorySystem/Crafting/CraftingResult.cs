// Stand-in for Opsive.UltimateInventorySystem.Crafting.CraftingResult (Opsive UIS): the output of a craft and whether it succeeded.
namespace Opsive.UltimateInventorySystem.Crafting
{
    public struct CraftingResult
    {
        public CraftingResult(CraftingOutput craftingOutput, bool success)
        {
            CraftingOutput = craftingOutput;
            Success = success;
        }

        public CraftingOutput CraftingOutput { get; }
        public bool Success { get; }
    }
}
