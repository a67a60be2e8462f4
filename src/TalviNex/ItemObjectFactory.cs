/*
 * Spawns DropItem objects in the scene. Each overload clones either a given DropItem or the prefab
 * loaded from Resources, at the spawn point with identity rotation. It then creates a fresh Item
 * from the source item or definition through the inventory factory, and sets item, amount and
 * before-destroy callback before refreshing the visual. The string overload looks up the
 * definition by name and delegates to the definition overload.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace TalviNex
{
    public static class ItemObjectFactory
    {
        /// <summary>
        /// Loaded once when the class is first used and shared by every call that passes no
        /// dropItemObject.
        /// </summary>
        private static readonly DropItem _dropItemPrefab = Resources.Load<DropItem>("ItemObjectPrefabs/DropObject");

        /// <summary>
        /// 아이템 오브젝트 생성
        /// </summary>
        /// <param name="itemInfo">아이템 수량 참조용</param>
        /// <param name="spawnPoint"></param>
        /// <param name="spawnRotation"></param>
        /// <param name="parentTransform">널일 경우 바닥에 자동으로 생성됨</param>
        /// <param name="dropItemObject">이렇게 넘겨주면 DropItemObject 프리팹 대신 해당 오브젝트를 복제 생성. 이는 NPC가 Antagonist인 전투 테스트에 사용될 예정</param>
        /// <param name="onBeforeDestroy">드랍 아이템 오브젝트가 파괴되기 전에 실행할 콜백</param>
        /// <returns></returns>
        public static DropItem CreateItemObject(
            ItemInfo itemInfo,
            Vector3 spawnPoint, Vector3 spawnRotation,
            Transform parentTransform = null,
            DropItem dropItemObject = null, System.Action onBeforeDestroy = null
        )
        {
            // A null dropItemObject selects the shared prefab; a null parentTransform leaves the
            // clone at the scene root.
            DropItem createdDropItem = Object.Instantiate(dropItemObject == null ? _dropItemPrefab : dropItemObject, spawnPoint, Quaternion.identity,
                parentTransform);

            // The drop gets a newly created Item built from itemInfo's item rather than that item
            // itself; no attribute list is passed.
            Item createdItem = InventorySystemManager.Factory.CreateItem(itemInfo.Item, (IReadOnlyList<AttributeBase>)null);
            createdDropItem.SetItem(createdItem);
            // The amount comes from itemInfo, so a stack of 5 spawns one drop showing amount 5.
            createdDropItem.SetAmount(itemInfo.Amount);
            createdDropItem.SetBeforeDestroyCallback(onBeforeDestroy);
            // UpdateVisual runs last, after item and amount are set, so it shows the final values.
            createdDropItem.UpdateVisual();

            return createdDropItem;
        }

        /// <summary>
        /// Same steps as the ItemInfo overload, but the item is created from a definition and the
        /// amount is given directly.
        /// </summary>
        public static DropItem CreateItemObject(
            ItemDefinition itemDefinition, int amount,
            Vector3 spawnPoint, Vector3 spawnRotation,
            Transform parentTransform = null,
            DropItem dropItemObject = null, System.Action onBeforeDestroy = null
        )
        {
            DropItem createdDropItem = Object.Instantiate(dropItemObject == null ? _dropItemPrefab : dropItemObject, spawnPoint, Quaternion.identity,
                parentTransform);

            Item createdItem = InventorySystemManager.Factory.CreateItem(itemDefinition, (IReadOnlyList<AttributeBase>)null);
            createdDropItem.SetItem(createdItem);
            createdDropItem.SetAmount(amount);
            createdDropItem.SetBeforeDestroyCallback(onBeforeDestroy);
            createdDropItem.UpdateVisual();

            return createdDropItem;
        }

        public static DropItem CreateItemObject(
            string itemDefinitionName, int amount,
            Vector3 spawnPoint, Vector3 spawnRotation,
            Transform parentTransform = null,
            DropItem dropItemObject = null
        )
        {
            // No onBeforeDestroy is passed here, so the delegated overload uses its default null.
            return CreateItemObject(
                InventorySystemManager.GetItemDefinition(itemDefinitionName), amount, spawnPoint, spawnRotation, parentTransform,
                dropItemObject
            );
        }
    }
}
