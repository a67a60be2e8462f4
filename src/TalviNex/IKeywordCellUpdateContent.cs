/*
 * Lets a component refresh itself from a keyword cell's view data.
 */
namespace TalviNex
{
    public interface IKeywordCellUpdateContent
    {
        void UpdateContent(KeywordCell.ViewData viewData);
    }
}
