/*
 * Exposes an array of tools, an array of restriction flags and the current tool type.
 */
namespace TalviNex
{
    public interface IToolSlotModelSchema
    {
        IToolModelSchema[] Tools { get; }
        bool[] RestrictionFlags { get; }
        
        Tool.Type CurrentToolType { get; }
    }
}
