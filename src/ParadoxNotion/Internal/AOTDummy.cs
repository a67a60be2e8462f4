/*
 * Makes ahead-of-time builds keep compiled bodies of the Blackboard methods GetVariable and
 * GetVariableValue, one for each variable type written out below; nothing in the class runs them.
 * The using directives let most types appear by short name, so each namespace imported here must
 * still exist for the file to compile. Where two imported namespaces both declare a name, as with
 * CursorState and Weight, the short form would be ambiguous and will not compile, so those lines
 * spell the namespace out. UIntPtr binds to the TalviNex.Core.LowLevelData type only because
 * System is not imported here.
 */
using NodeCanvas.Framework;
using PlayFab;
using TalviNex;
using UnityEngine;
using TalviNex.Core.LowLevelData;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Crafting;
using UnityEngine.Tilemaps;
using UnityEngine.UIElements;
using TalviNex.AudioControl;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.GridBuildingSystem;
using static TalviNex.GridBuildingSystem.PropData;
using TalviNex.Time;
using TalviNex.UI.MailBox;
using TalviNex.UI.Manufacture;
using TalviNex.VisualControl;
using TalviNex.MailSystem;
using TalviNex.GridBuildingSystem.UI;
using TalviNex.Puzzles.RainbowForest;
using TalviNex.Commerce;
using TalviNex.Hangable;
using TalviNex.Grabbing.Data;
using TalviNex.Core.ContentDatabase.Puzzle;
using TalviNex.Core.ContentDatabase;

// This class is never called. Its purpose is to
// compile additional generic combinations so that they end up in the AOT-compiled program.
namespace ParadoxNotion.Internal
{
internal partial class AOTDummy
{
	/// <summary>
	/// A member field gives the partial class an instance shape; nothing in this file reads or
	/// writes it.
	/// </summary>
	private object o;

	/// <summary>
	/// Casting null to Blackboard gives each call the static type Blackboard, so the compiler binds
	/// GetVariable through that class. That method differs from the
	/// IBlackboardExtensions.GetVariableValue instantiations in the other part of this class, so
	/// covering a type there does not cover it here. Because the method is never invoked, the null
	/// receiver and the null name are never evaluated; only each type argument matters. The types
	/// follow the same order as the two other lists, which keeps them easy to compare. A type added
	/// as a blackboard variable needs a line in each of the three lists.
	/// </summary>
	private void NodeCanvas_Framework_Blackboard_GetVariable_1()
	{
		((Blackboard)null).GetVariable<bool>(default(string));
		((Blackboard)null).GetVariable<float>(default(string));
		((Blackboard)null).GetVariable<int>(default(string));
		((Blackboard)null).GetVariable<double>(default(string));
		((Blackboard)null).GetVariable<Vector2>(default(string));
		((Blackboard)null).GetVariable<Vector3>(default(string));
		((Blackboard)null).GetVariable<Vector4>(default(string));
		((Blackboard)null).GetVariable<Quaternion>(default(string));
		((Blackboard)null).GetVariable<Keyframe>(default(string));
		((Blackboard)null).GetVariable<Bounds>(default(string));
		((Blackboard)null).GetVariable<Color>(default(string));
		((Blackboard)null).GetVariable<Rect>(default(string));
		((Blackboard)null).GetVariable<ContactPoint>(default(string));
		((Blackboard)null).GetVariable<ContactPoint2D>(default(string));
		((Blackboard)null).GetVariable<RaycastHit>(default(string));
		((Blackboard)null).GetVariable<RaycastHit2D>(default(string));
		((Blackboard)null).GetVariable<Ray>(default(string));
		((Blackboard)null).GetVariable<Space>(default(string));
		((Blackboard)null).GetVariable<UIVisibility>(default(string));
		((Blackboard)null).GetVariable<global::andywiecko.BurstTriangulator.Status>(default(string));
		((Blackboard)null).GetVariable<global::Mono.CSharp.FieldBase.Status>(default(string));
		((Blackboard)null).GetVariable<global::NodeCanvas.Framework.Status>(default(string));
		((Blackboard)null).GetVariable<global::NodeCanvas.Framework.Internal.GraphLoadData>(default(string));
		((Blackboard)null).GetVariable<DynamicItemCategory>(default(string));
		((Blackboard)null).GetVariable<InventoryObjectType>(default(string));
		((Blackboard)null).GetVariable<Relation>(default(string));
		((Blackboard)null).GetVariable<ItemID>(default(string));
		((Blackboard)null).GetVariable<AttributeInfo>(default(string));
		((Blackboard)null).GetVariable<ItemAmount>(default(string));
		((Blackboard)null).GetVariable<ItemCategoryAmount>(default(string));
		((Blackboard)null).GetVariable<ItemCategoryWithString>(default(string));
		((Blackboard)null).GetVariable<ItemDefinitionAmount>(default(string));
		((Blackboard)null).GetVariable<ItemInfo>(default(string));
		((Blackboard)null).GetVariable<CraftingResult>(default(string));
		((Blackboard)null).GetVariable<CurrencyAmount>(default(string));
		((Blackboard)null).GetVariable<CurrencyExchangeRate>(default(string));
		((Blackboard)null).GetVariable<PluginContract>(default(string));
		((Blackboard)null).GetVariable<PluginContractKey>(default(string));
		((Blackboard)null).GetVariable<AddItemFailsafeDropItem>(default(string));
		((Blackboard)null).GetVariable<AddItemFailsafeSendStorageBox>(default(string));
		((Blackboard)null).GetVariable<AddItemFailsafeStoryItem>(default(string));
		((Blackboard)null).GetVariable<BrewingUIData>(default(string));
		((Blackboard)null).GetVariable<ChainAction>(default(string));
		((Blackboard)null).GetVariable<ClimberFallingHeightLevel>(default(string));
		((Blackboard)null).GetVariable<ClimberState>(default(string));
		((Blackboard)null).GetVariable<DeliveryUIData>(default(string));
		((Blackboard)null).GetVariable<EncyclopediaUIData>(default(string));
		((Blackboard)null).GetVariable<GlobalVariableBoolAssignOperation>(default(string));
		((Blackboard)null).GetVariable<GlobalVariableBoolComparisonOperation>(default(string));
		((Blackboard)null).GetVariable<GlobalVariableData>(default(string));
		((Blackboard)null).GetVariable<GlobalVariableIntAssignOperation>(default(string));
		((Blackboard)null).GetVariable<GlobalVariableIntComparisonOperation>(default(string));
		((Blackboard)null).GetVariable<GlobalVariableMetadata>(default(string));
		((Blackboard)null).GetVariable<GlobalVariableStringAssignOperation>(default(string));
		((Blackboard)null).GetVariable<GlobalVariableStringComparisonOperation>(default(string));
		((Blackboard)null).GetVariable<InventoryUIData>(default(string));
		((Blackboard)null).GetVariable<ItemCatalogSlot>(default(string));
		((Blackboard)null).GetVariable<ItemLocation>(default(string));
		((Blackboard)null).GetVariable<KeywordCategory>(default(string));
		((Blackboard)null).GetVariable<MiniGameRandomnessData>(default(string));
		((Blackboard)null).GetVariable<MoveCommand>(default(string));
		((Blackboard)null).GetVariable<NoticeBoardSaveData>(default(string));
		((Blackboard)null).GetVariable<QuestHeaderMessageFormat>(default(string));
		((Blackboard)null).GetVariable<QuestMessageFormat>(default(string));
		((Blackboard)null).GetVariable<QuestType>(default(string));
		((Blackboard)null).GetVariable<RankUpMessageFormat>(default(string));
		((Blackboard)null).GetVariable<SaveFileLoadUIData>(default(string));
		((Blackboard)null).GetVariable<SaveSlotData>(default(string));
		((Blackboard)null).GetVariable<StatusEffectArgument>(default(string));
		((Blackboard)null).GetVariable<TutorialMessageFormat>(default(string));
		((Blackboard)null).GetVariable<UnityEventItemUnityEventDisplayableCategoryFilter>(default(string));
		((Blackboard)null).GetVariable<UnlockCatEncyclopediaDrawingTargetAction>(default(string));
		((Blackboard)null).GetVariable<UnlockEncyclopediaDrawingTargetAction>(default(string));
		((Blackboard)null).GetVariable<ZoneEnterMessageFormat>(default(string));
		((Blackboard)null).GetVariable<GlobalAudio>(default(string));
		((Blackboard)null).GetVariable<Price>(default(string));
		((Blackboard)null).GetVariable<InventoryPredefinedRule>(default(string));
		((Blackboard)null).GetVariable<SignalType>(default(string));
		((Blackboard)null).GetVariable<UIntPtr>(default(string));
		((Blackboard)null).GetVariable<GrabbableObjectData>(default(string));
		((Blackboard)null).GetVariable<ObjectGrabberData>(default(string));
		((Blackboard)null).GetVariable<TalviNex.GridBuildingSystem.PropData.Attribute>(default(string));
		((Blackboard)null).GetVariable<TalviNex.GridBuildingSystem.CursorState>(default(string));
		((Blackboard)null).GetVariable<GridRegion>(default(string));
		((Blackboard)null).GetVariable<PropState>(default(string));
		((Blackboard)null).GetVariable<ThumbnailData>(default(string));
		((Blackboard)null).GetVariable<PropFilterViewData>(default(string));
		((Blackboard)null).GetVariable<TalviNex.Hangable.Weight>(default(string));
		((Blackboard)null).GetVariable<AddItemFailsafeSendMail>(default(string));
		((Blackboard)null).GetVariable<global::TalviNex.Puzzles.RainbowForest.Weight>(default(string));
		((Blackboard)null).GetVariable<AbsoluteTime>(default(string));
		((Blackboard)null).GetVariable<GameDateTime>(default(string));
		((Blackboard)null).GetVariable<GameTime>(default(string));
		((Blackboard)null).GetVariable<AdjustCounterType>(default(string));
		((Blackboard)null).GetVariable<TalviNex.UI.Core.UVMP.Shared.CursorState>(default(string));
		((Blackboard)null).GetVariable<MailListCategoryType>(default(string));
		((Blackboard)null).GetVariable<ManufactureUICraftRecipeDataModel>(default(string));
		((Blackboard)null).GetVariable<LightData>(default(string));
		((Blackboard)null).GetVariable<VisualPreset>(default(string));
		((Blackboard)null).GetVariable<LayerMask>(default(string));
		((Blackboard)null).GetVariable<TouchScreenKeyboard.Status>(default(string));
		((Blackboard)null).GetVariable<TilemapRenderer.SortOrder>(default(string));
		((Blackboard)null).GetVariable<DropdownMenuAction.Status>(default(string));
	}

	/// <summary>
	/// Only the closed generic forms written out here get native code under ahead-of-time
	/// compilation, so a GetVariableValue call that graphs make at runtime with a type missing from
	/// this list has no code to run. The list mirrors the one in
	/// NodeCanvas_Framework_Blackboard_GetVariable_1 type for type; the two are separate
	/// instantiations, so a type added to one is not covered in the other and must be added to
	/// both.
	/// </summary>
	private void NodeCanvas_Framework_Blackboard_GetVariableValue_2()
	{
		((Blackboard)null).GetVariableValue<bool>(default(string));
		((Blackboard)null).GetVariableValue<float>(default(string));
		((Blackboard)null).GetVariableValue<int>(default(string));
		((Blackboard)null).GetVariableValue<double>(default(string));
		((Blackboard)null).GetVariableValue<Vector2>(default(string));
		((Blackboard)null).GetVariableValue<Vector3>(default(string));
		((Blackboard)null).GetVariableValue<Vector4>(default(string));
		((Blackboard)null).GetVariableValue<Quaternion>(default(string));
		((Blackboard)null).GetVariableValue<Keyframe>(default(string));
		((Blackboard)null).GetVariableValue<Bounds>(default(string));
		((Blackboard)null).GetVariableValue<Color>(default(string));
		((Blackboard)null).GetVariableValue<Rect>(default(string));
		((Blackboard)null).GetVariableValue<ContactPoint>(default(string));
		((Blackboard)null).GetVariableValue<ContactPoint2D>(default(string));
		((Blackboard)null).GetVariableValue<RaycastHit>(default(string));
		((Blackboard)null).GetVariableValue<RaycastHit2D>(default(string));
		((Blackboard)null).GetVariableValue<Ray>(default(string));
		((Blackboard)null).GetVariableValue<Space>(default(string));
		((Blackboard)null).GetVariableValue<UIVisibility>(default(string));
		((Blackboard)null).GetVariableValue<global::andywiecko.BurstTriangulator.Status>(default(string));
		((Blackboard)null).GetVariableValue<global::Mono.CSharp.FieldBase.Status>(default(string));
		((Blackboard)null).GetVariableValue<global::NodeCanvas.Framework.Status>(default(string));
		((Blackboard)null).GetVariableValue<global::NodeCanvas.Framework.Internal.GraphLoadData>(default(string));
		((Blackboard)null).GetVariableValue<DynamicItemCategory>(default(string));
		((Blackboard)null).GetVariableValue<InventoryObjectType>(default(string));
		((Blackboard)null).GetVariableValue<Relation>(default(string));
		((Blackboard)null).GetVariableValue<ItemID>(default(string));
		((Blackboard)null).GetVariableValue<AttributeInfo>(default(string));
		((Blackboard)null).GetVariableValue<ItemAmount>(default(string));
		((Blackboard)null).GetVariableValue<ItemCategoryAmount>(default(string));
		((Blackboard)null).GetVariableValue<ItemCategoryWithString>(default(string));
		((Blackboard)null).GetVariableValue<ItemDefinitionAmount>(default(string));
		((Blackboard)null).GetVariableValue<ItemInfo>(default(string));
		((Blackboard)null).GetVariableValue<CraftingResult>(default(string));
		((Blackboard)null).GetVariableValue<CurrencyAmount>(default(string));
		((Blackboard)null).GetVariableValue<CurrencyExchangeRate>(default(string));
		((Blackboard)null).GetVariableValue<PluginContract>(default(string));
		((Blackboard)null).GetVariableValue<PluginContractKey>(default(string));
		((Blackboard)null).GetVariableValue<AddItemFailsafeDropItem>(default(string));
		((Blackboard)null).GetVariableValue<AddItemFailsafeSendStorageBox>(default(string));
		((Blackboard)null).GetVariableValue<AddItemFailsafeStoryItem>(default(string));
		((Blackboard)null).GetVariableValue<BrewingUIData>(default(string));
		((Blackboard)null).GetVariableValue<ChainAction>(default(string));
		((Blackboard)null).GetVariableValue<ClimberFallingHeightLevel>(default(string));
		((Blackboard)null).GetVariableValue<ClimberState>(default(string));
		((Blackboard)null).GetVariableValue<DeliveryUIData>(default(string));
		((Blackboard)null).GetVariableValue<EncyclopediaUIData>(default(string));
		((Blackboard)null).GetVariableValue<GlobalVariableBoolAssignOperation>(default(string));
		((Blackboard)null).GetVariableValue<GlobalVariableBoolComparisonOperation>(default(string));
		((Blackboard)null).GetVariableValue<GlobalVariableData>(default(string));
		((Blackboard)null).GetVariableValue<GlobalVariableIntAssignOperation>(default(string));
		((Blackboard)null).GetVariableValue<GlobalVariableIntComparisonOperation>(default(string));
		((Blackboard)null).GetVariableValue<GlobalVariableMetadata>(default(string));
		((Blackboard)null).GetVariableValue<GlobalVariableStringAssignOperation>(default(string));
		((Blackboard)null).GetVariableValue<GlobalVariableStringComparisonOperation>(default(string));
		((Blackboard)null).GetVariableValue<InventoryUIData>(default(string));
		((Blackboard)null).GetVariableValue<ItemCatalogSlot>(default(string));
		((Blackboard)null).GetVariableValue<ItemLocation>(default(string));
		((Blackboard)null).GetVariableValue<KeywordCategory>(default(string));
		((Blackboard)null).GetVariableValue<MiniGameRandomnessData>(default(string));
		((Blackboard)null).GetVariableValue<MoveCommand>(default(string));
		((Blackboard)null).GetVariableValue<NoticeBoardSaveData>(default(string));
		((Blackboard)null).GetVariableValue<QuestHeaderMessageFormat>(default(string));
		((Blackboard)null).GetVariableValue<QuestMessageFormat>(default(string));
		((Blackboard)null).GetVariableValue<QuestType>(default(string));
		((Blackboard)null).GetVariableValue<RankUpMessageFormat>(default(string));
		((Blackboard)null).GetVariableValue<SaveFileLoadUIData>(default(string));
		((Blackboard)null).GetVariableValue<SaveSlotData>(default(string));
		((Blackboard)null).GetVariableValue<StatusEffectArgument>(default(string));
		((Blackboard)null).GetVariableValue<TutorialMessageFormat>(default(string));
		((Blackboard)null).GetVariableValue<UnityEventItemUnityEventDisplayableCategoryFilter>(default(string));
		((Blackboard)null).GetVariableValue<UnlockCatEncyclopediaDrawingTargetAction>(default(string));
		((Blackboard)null).GetVariableValue<UnlockEncyclopediaDrawingTargetAction>(default(string));
		((Blackboard)null).GetVariableValue<ZoneEnterMessageFormat>(default(string));
		((Blackboard)null).GetVariableValue<GlobalAudio>(default(string));
		((Blackboard)null).GetVariableValue<Price>(default(string));
		((Blackboard)null).GetVariableValue<InventoryPredefinedRule>(default(string));
		((Blackboard)null).GetVariableValue<SignalType>(default(string));
		((Blackboard)null).GetVariableValue<UIntPtr>(default(string));
		((Blackboard)null).GetVariableValue<GrabbableObjectData>(default(string));
		((Blackboard)null).GetVariableValue<ObjectGrabberData>(default(string));
		((Blackboard)null).GetVariableValue<TalviNex.GridBuildingSystem.PropData.Attribute>(default(string));
		((Blackboard)null).GetVariableValue<TalviNex.GridBuildingSystem.CursorState>(default(string));
		((Blackboard)null).GetVariableValue<GridRegion>(default(string));
		((Blackboard)null).GetVariableValue<PropState>(default(string));
		((Blackboard)null).GetVariableValue<ThumbnailData>(default(string));
		((Blackboard)null).GetVariableValue<PropFilterViewData>(default(string));
		((Blackboard)null).GetVariableValue<TalviNex.Hangable.Weight>(default(string));
		((Blackboard)null).GetVariableValue<AddItemFailsafeSendMail>(default(string));
		((Blackboard)null).GetVariableValue<global::TalviNex.Puzzles.RainbowForest.Weight>(default(string));
		((Blackboard)null).GetVariableValue<AbsoluteTime>(default(string));
		((Blackboard)null).GetVariableValue<GameDateTime>(default(string));
		((Blackboard)null).GetVariableValue<GameTime>(default(string));
		((Blackboard)null).GetVariableValue<AdjustCounterType>(default(string));
		((Blackboard)null).GetVariableValue<TalviNex.UI.Core.UVMP.Shared.CursorState>(default(string));
		((Blackboard)null).GetVariableValue<MailListCategoryType>(default(string));
		((Blackboard)null).GetVariableValue<ManufactureUICraftRecipeDataModel>(default(string));
		((Blackboard)null).GetVariableValue<LightData>(default(string));
		((Blackboard)null).GetVariableValue<VisualPreset>(default(string));
		((Blackboard)null).GetVariableValue<LayerMask>(default(string));
		((Blackboard)null).GetVariableValue<TouchScreenKeyboard.Status>(default(string));
		((Blackboard)null).GetVariableValue<TilemapRenderer.SortOrder>(default(string));
		((Blackboard)null).GetVariableValue<DropdownMenuAction.Status>(default(string));
	}
}
}
