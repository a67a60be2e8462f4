/*
 * Action that releases the Addressable caches held by the prop database and then those held by the
 * cat data manager.
 */
using GameplayIngredients.Actions;
using TalviNex.Cat;
using TalviNex.GridBuildingSystem;
using UnityEngine;

namespace TalviNex.Contents
{
    /// <summary>
    /// 모든 Addressable 캐시를 해제하는 액션.
    /// </summary>
    public class ReleaseAllAddressableLoadersAction : ActionBase
    {
        public override void Execute(GameObject instigator = null)
        {
            PropDatabase.ReleaseAllAddressableCaches();
            CatDataManager.ReleaseAllAddressableCaches();
        }
    }
}
