/*
 * Marks a class as a content table asset; it may be applied more than once to the same class.
 */
using System;

namespace TalviNex.Core.ContentDatabase
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ContentTableAssetAttribute : Attribute
    {
        public ContentTableAssetAttribute(string assetName = "")
        {
        }
    }
}
