/*
 * ScriptableObject asset holding a sorting layer name and an order-in-layer value, so several
 * objects can share one setting.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [CreateAssetMenu(menuName = "TalviNex/Graphics/SortingLayerData", order = 101)]
    public class SortingLayerData : ScriptableObject
    {
        [InfoBox("게임 실행시 레이어가 정렬될 SortingLayer의 이름입니다.")]
        public string SortingLayerName;
        [InfoBox("SortingLayer로 정렬된 레이어 간의 우선순위입니다.")]
        public int OrderInLayer;
    }
}
