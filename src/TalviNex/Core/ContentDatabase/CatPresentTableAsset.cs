using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// The cats' food preferences (what they love to eat).
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/CatPresentTable")]
    public class CatPresentTableAsset : PresentTableAssetBase
    {
    }
}
