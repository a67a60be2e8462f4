using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// The villagers' present preferences.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/콘텐츠 테이블/NPCPresentTable")]
    public class NPCPresentTableAsset : PresentTableAssetBase
    {
    }
}
