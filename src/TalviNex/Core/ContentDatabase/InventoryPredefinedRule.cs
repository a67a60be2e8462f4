/*
 * Resolves an item's display name, description, icons and intrinsic value from its ItemDefinition,
 * using attribute names held in the struct. Names and descriptions come from a localized string
 * table entry built as asset name, underscore, attribute name, which an optional CustomName or
 * CustomDescription formatter asset can override. A PropID attribute redirects icon lookup to the
 * grid building table. Default is rebuilt at runtime startup from the built-in constants, and the
 * Item overloads forward to the item's definition.
 */
using System;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.DataAsset;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// <see cref="Item"/>의 이름, 아이콘, 설명 문자열을 지정하기 위해 기존 <see cref="ItemAttribute"/>들을 제잘 사용하여 런타임에 가져옵니다.
    /// </summary>
    public struct InventoryPredefinedRule
    {
        /// <summary>
        /// Built-in attribute names used to fill Default; other instances can carry different names
        /// through the constructor.
        /// </summary>
        public const string ITEM_NAME_ATTRIBUTE_NAME = "Name";
        public const string ITEM_ICON_NAME_ATTRIBUTE_NAME = "Icon";
        public const string ITEM_CATEGORY_ICON_ATTRIBUTE_NAME = "CategoryIcon";
        public const string ITEM_DESCRIPTION_NAME_ATTRIBUTE_NAME = "Description";

        // runtime constants

        public readonly string ItemNameAttributeName,
            ItemIconAttributeName,
            ItemCategoryIconAttributeName,
            ItemDescriptionAttributeName;


        // global variables
        public static InventoryPredefinedRule Default { get; private set; }

        // ================================================================  //

        #region @

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void DomainReset()
        {
            // Runs at SubsystemRegistration, so Default is reset on each entry into play mode;
            // before it runs, Default is the zero-initialized struct whose attribute names are all
            // null.
            Default = new InventoryPredefinedRule(
                InventoryPredefinedRule.ITEM_NAME_ATTRIBUTE_NAME,
                InventoryPredefinedRule.ITEM_ICON_NAME_ATTRIBUTE_NAME,
                InventoryPredefinedRule.ITEM_CATEGORY_ICON_ATTRIBUTE_NAME,
                InventoryPredefinedRule.ITEM_DESCRIPTION_NAME_ATTRIBUTE_NAME
            );
        }

        public InventoryPredefinedRule(
            string itemNameAttributeName,
            string itemIconAttributeName,
            string itemCategoryIconAttributeName,
            string itemDescriptionAttributeName
        )
        {
            ItemNameAttributeName = itemNameAttributeName;
            ItemIconAttributeName = itemIconAttributeName;
            ItemCategoryIconAttributeName = itemCategoryIconAttributeName;
            ItemDescriptionAttributeName = itemDescriptionAttributeName;
        }

        /// <summary>
        /// Cuts everything from the first '#': "Apple#2" gives "Apple", "#x" gives an empty string,
        /// and names without '#', null or empty names come back unchanged.
        /// </summary>
        public static string GetEssentialName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;

            var index = name.IndexOf('#');
            return index == -1 ? name : name.Substring(0, index);
        }

        /// <summary>
        /// Null for a null definition; otherwise the asset name with any '#' suffix removed.
        /// </summary>
        public string GetItemAssetName(ItemDefinition itemDefinition) => itemDefinition != null ? GetEssentialName(itemDefinition.name) : null;

        /// <summary>
        /// Returns the asset through Unity's object-to-bool conversion, so the result is true only
        /// when the definition has a CustomName attribute holding a non-null asset.
        /// </summary>
        public bool TryGetCustomName(ItemDefinition itemDefinition, out StringFormatterAsset stringFormatterAsset)
        {
            if (!itemDefinition || !itemDefinition.TryGetAttributeValue("CustomName", out stringFormatterAsset))
                stringFormatterAsset = null;

            return stringFormatterAsset;
        }

        public bool TryGetCustomDescription(ItemDefinition itemDefinition, out StringFormatterAsset stringFormatterAsset)
        {
            if (!itemDefinition || !itemDefinition.TryGetAttributeValue("CustomDescription", out stringFormatterAsset))
                stringFormatterAsset = null;

            return stringFormatterAsset;
        }

        /// <summary>
        /// For a definition named "Apple#2" and the default attribute name this gives "Apple_Name";
        /// a null definition gives "_Name" because the null asset name concatenates as empty.
        /// </summary>
        public string GetNameTableEntry(ItemDefinition itemDefinition) =>
            GetItemAssetName(itemDefinition) + '_' + ItemNameAttributeName;

        public string GetDescriptionTableEntry(ItemDefinition itemDefinition) =>
            GetItemAssetName(itemDefinition) + '_' + ItemDescriptionAttributeName;

        /// <summary>
        /// Looks the definition up by name through InventorySystemManager, so it returns false with
        /// an empty name outside play mode, while that manager is absent, or for an unknown name.
        /// </summary>
        public bool TryGetItemName(string itemDefinitionName, out string itemName)
        {
            itemName = string.Empty;

            if (!Application.isPlaying || InventorySystemManager.IsNull)
                return false;

            var itemDefinition = InventorySystemManager.GetItemDefinition(itemDefinitionName);

            if (!itemDefinition)
                return false;

            itemName = GetItemName(itemDefinition);
            return true;
        }

        public string GetItemName(ItemDefinition itemDefinition)
        {
            if (!itemDefinition)
                return string.Empty;

            // The localized name is fetched first so an ItemStringFormatterAsset override can
            // build on it.
            var itemName = StringTableResources.GetItemString(GetNameTableEntry(itemDefinition));

            // A custom name formatter replaces the table string: ItemStringFormatterAsset receives
            // the definition and localized name, other formatters return their own string, and
            // either result skips the line-break cleanup below.
            if (TryGetCustomName(itemDefinition, out var stringFormatterAsset))
                return stringFormatterAsset is ItemStringFormatterAsset v ? v.GetItemName(itemDefinition, itemName) :
                    stringFormatterAsset ? stringFormatterAsset.GetString() :
                    string.Empty;

            // Carriage returns and line feeds are stripped in two passes, each logged against the
            // definition, so a name containing "\r\n" produces two errors and comes back on one
            // line.
            if (itemName.Contains('\r'))
            {
                itemName = itemName.Replace("\r", string.Empty);
                Debug.LogError("[InventoryPredefinedRule] " + itemDefinition.name + "에 줄바꿈(CR)이 있는 이름이 발견됐습니다. (" + itemName + ")", itemDefinition);
            }

            if (itemName.Contains('\n'))
            {
                itemName = itemName.Replace("\n", string.Empty);
                Debug.LogError("[InventoryPredefinedRule] " + itemDefinition.name + "에 줄바꿈(LF)이 있는 이름이 발견됐습니다. (" + itemName + ")", itemDefinition);
            }

            return itemName;
        }

        public string GetItemDescription(ItemDefinition itemDefinition)
        {
            if (!itemDefinition)
                return string.Empty;

            var itemDescription = StringTableResources.GetItemString(GetDescriptionTableEntry(itemDefinition));

            // Same override rule as GetItemName, but the localized description is returned without
            // any line-break stripping.
            return TryGetCustomDescription(itemDefinition, out var stringFormatterAsset)
                ? stringFormatterAsset is ItemStringFormatterAsset v ? v.GetItemDescription(itemDefinition, itemDescription) :
                stringFormatterAsset ? stringFormatterAsset.GetString() :
                string.Empty
                : itemDescription;
        }

        public Sprite GetItemIcon(ItemDefinition itemDefinition)
        {
            // A PropID attribute takes precedence: the icon then comes from
            // GridBuildingInfoTableAsset for that ID and the Icon attribute is not read.
            if (itemDefinition.TryGetAttributeValue("PropID", out string propID))
                return ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetItemIcon(propID);

            return itemDefinition.TryGetAttributeValue(ItemIconAttributeName, out Sprite itemSprite) ? itemSprite : null;
        }

        public Sprite GetItemCategoryIcon(ItemCategory itemCategory) =>
            itemCategory.TryGetCategoryAttributeValue(ItemCategoryIconAttributeName, out Sprite itemCategoryIcon) ? itemCategoryIcon : null;

        public int GetItemIntrinsicValue(ItemDefinition itemDefinition)
        {
            // A definition whose intrinsic value IntrinsicValueEvaluator cannot determine raises
            // ArgumentException instead of yielding a default.
            if (!IntrinsicValueEvaluator.TryGetIntrinsicValue(itemDefinition, out int intrinsicValue))
            {
                throw new ArgumentException(itemDefinition.name + "의 고유값을 판단할 수 없습니다.");
            }

            return intrinsicValue;
        }

        /// <summary>
        /// These Item overloads forward to the item's ItemDefinition; the category icon overload
        /// goes on through the definition's Category.
        /// </summary>
        public string GetItemName(Item item) => GetItemName(item.ItemDefinition);

        public string GetItemDescription(Item item) => GetItemDescription(item.ItemDefinition);

        public Sprite GetItemIcon(Item item) => GetItemIcon(item.ItemDefinition);

        public Sprite GetItemCategoryIcon(Item item) => GetItemCategoryIcon(item.ItemDefinition);

        public Sprite GetItemCategoryIcon(ItemDefinition itemDefinition) => GetItemCategoryIcon(itemDefinition.Category);

        public int GetItemIntrinsicValue(Item item) => GetItemIntrinsicValue(item.ItemDefinition);

        #endregion
    }
}
