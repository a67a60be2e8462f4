/*
 * Base ScriptableObject for grid-building assets, combining serialized IDs and GUIDs with values
 * that are resolved on each access. Main category, theme format and functional type are not stored
 * here; they are looked up each time from GridBuildingInfoTableAsset through
 * ContentDatabaseHandler, so that table must be available when those getters run. The ID ties the
 * asset to an inventory item definition, which supplies its display name.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.GridBuildingSystem
{
    public abstract class GridBuildingAsset : ScriptableObject, IGridBuildingAsset
    {
        /// <summary>
        /// Serialized names of the auto-property backing fields, used to find these properties by
        /// string path.
        /// </summary>
        public const string ID_PROPERTY_NAME = "<ID>k__BackingField";
        public const string PALETTE_MATERIAL_PROPERTY_NAME = "<PaletteMaterial>k__BackingField";
        public const string THUMBNAIL_DATA_PROPERTY_NAME = "<ThumbnailData>k__BackingField";
        
        /// <summary>
        /// FormerlySerializedAs lets data stored under the CategoryGuid backing-field name load
        /// into this property.
        /// </summary>
        [field: SerializeField] [field: GridBuildingSubCategorySelector(drawAssetLinkButton: true)] [field: FormerlySerializedAs("<CategoryGuid>k__BackingField")] public string SubCategoryGUID  { get; internal set; }
        /// <summary>
        /// Asks the info table on each access which main category owns the sub-category.
        /// </summary>
        public                         string MainCategoryGUID => ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetMainGUIDFromSub(SubCategoryGUID);
        public                         string Name
        {
            get
            {
                // Finds the item definition whose ID matches this asset's ID; the default
                // predefined rule then supplies the name.
                var id = InventorySystemManager.GetItemDefinition(ID);
                // Returns the literal "none" when no item definition has this ID.
                if (id == null) return "none";
                return InventoryPredefinedRule.Default.GetItemName(id);
            }
        }
        
        [field: SerializeField] [field: GridBuildingThemeSelector]                                    public string       ThemeGuid           { get; internal set; }
        [field: SerializeField]                                                                       public Material     PaletteMaterial     { get; internal set; }
        public                                                                                              PropProvideFormat PropProvideFormat =>
            ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetThemeInfo(ThemeGuid).PropProvideFormat;

        [Label("기능 분류 덮어쓰기")] [SerializeField]            private            bool              _overrideFunctionalPropType;
        [Label("기능 분류")] [SerializeField] [ShowIf(nameof(_overrideFunctionalPropType))] private FunctionalPropType _customFunctionalPropType;
        /// <summary>
        /// When the override flag is set, the inspector value wins; otherwise the sub-category's
        /// functional type is read from the info table on each access.
        /// </summary>
        public FunctionalPropType FunctionalPropType =>
            _overrideFunctionalPropType
                ? _customFunctionalPropType
                : ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>().GetSubCategoryInfo(SubCategoryGUID).FunctionalPropType;
        
        [field: SerializeField] public string ID { get; internal set; }
        /// <summary>
        /// Each concrete asset supplies its own serialized thumbnail.
        /// </summary>
        public abstract ThumbnailData ThumbnailData    { get; internal set; }
    }
}
