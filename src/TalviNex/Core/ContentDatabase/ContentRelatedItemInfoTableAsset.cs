/*
 * A content table type that adds no members to ContentTableBase.
 */
namespace TalviNex.Core.ContentDatabase
{
    public class ContentRelatedItemInfoTableAsset : ContentTableBase
    {
    }
}
