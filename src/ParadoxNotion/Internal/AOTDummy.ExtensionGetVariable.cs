/*
 * Calls IBlackboardExtensions.GetVariable<T> once for each type argument in a fixed list, so the
 * compiled assembly references every one of those closed generic methods. Each call throws away
 * its result and does not depend on the others, so the order of the calls has no effect. Every
 * call passes the same member o twice: once cast to IBlackboard, and once cast through object to
 * string. The class is partial, and the second method in this part has an empty body.
 */
using NodeCanvas.Framework;

namespace ParadoxNotion.Internal{
	internal partial class AOTDummy {
		/// <summary>
		/// To cover another type, add one more call of the same shape with that type as the
		/// argument. Removing a line drops the reference to that instantiation. Types from Unity,
		/// several libraries and the game share one list, so each argument is written with its
		/// namespace path to keep same-named types apart.
		/// </summary>
		void NodeCanvas_Framework_IBlackboardExtensions_GetVariable_4 () {
			 // The (System.String)(object)o cast goes through object, so it compiles whatever o's
			 // declared type is. A wrong type is then only caught at run time, as an
			 // InvalidCastException, not by the compiler. Every following line repeats the same
			 // two casts.
			 IBlackboardExtensions.GetVariable<System.Boolean> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<System.Single> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<System.Int32> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // Boolean, Single, Int32 and Double are written as System type names.
			 // GetVariable<float> would name the same instantiation as GetVariable<System.Single>,
			 // so also listing the keyword form would only repeat a call.
			 IBlackboardExtensions.GetVariable<System.Double> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // Vector2 through Ray on the following lines are Unity structs. Each one needs its
			 // own call, because one struct's instantiation does not cover another's.
			 IBlackboardExtensions.GetVariable<UnityEngine.Vector2> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Vector3> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Vector4> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Quaternion> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Keyframe> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Bounds> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Color> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Rect> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.ContactPoint> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.ContactPoint2D> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.RaycastHit> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.RaycastHit2D> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Ray> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // UnityEngine.Space is an enum. An enum is a separate type argument from its
			 // underlying integer type, so the Int32 call above does not cover it.
			 IBlackboardExtensions.GetVariable<UnityEngine.Space> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // global:: makes lookup start at the root namespace. UIVisibility sits in the global
			 // namespace. The next two lines begin with names (andywiecko, Mono) that a same-named
			 // namespace or type inside ParadoxNotion or ParadoxNotion.Internal would otherwise
			 // shadow, because lookup searches the enclosing namespaces first. Lines without the
			 // prefix depend on no such clash existing.
			 IBlackboardExtensions.GetVariable<global::UIVisibility> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<global::andywiecko.BurstTriangulator.Status> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<global::Mono.CSharp.FieldBase.Status> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // Five types in this list are named Status: the ones under BurstTriangulator,
			 // Mono.CSharp.FieldBase, NodeCanvas.Framework, TouchScreenKeyboard and
			 // DropdownMenuAction. They are distinct types, so each needs its own call. Writing
			 // the full path matters, because a bare Status would resolve through the using
			 // directive to this one.
			 IBlackboardExtensions.GetVariable<NodeCanvas.Framework.Status> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<NodeCanvas.Framework.Internal.GraphLoadData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // The Opsive inventory types follow, grouped by namespace. Where a new entry is
			 // placed in the list does not change what the method does.
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.DynamicItemCategory> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.InventoryObjectType> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.Relation> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.AttributeSystem.ItemID> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.DataStructures.AttributeInfo> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryAmount> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryWithString> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemDefinitionAmount> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Crafting.CraftingResult> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Exchange.CurrencyAmount> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<Opsive.UltimateInventorySystem.Exchange.CurrencyExchangeRate> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // PluginContract and PluginContractKey are separate type arguments. Each call covers
			 // only its exact type, even where one type name contains another.
			 IBlackboardExtensions.GetVariable<PlayFab.PluginContract> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<PlayFab.PluginContractKey> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // Types declared directly in the TalviNex namespace run from here to
			 // ZoneEnterMessageFormat. Types from nested TalviNex namespaces come after them.
			 IBlackboardExtensions.GetVariable<TalviNex.AddItemFailsafeDropItem> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.AddItemFailsafeSendStorageBox> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.AddItemFailsafeStoryItem> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.BrewingUIData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.ChainAction> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.ClimberFallingHeightLevel> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.ClimberState> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.DeliveryUIData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.EncyclopediaUIData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // The assign and comparison operation types for Bool, Int and String are six distinct
			 // types. Each needs its own call, because an instantiation for one type argument
			 // never stands in for another.
			 IBlackboardExtensions.GetVariable<TalviNex.GlobalVariableBoolAssignOperation> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GlobalVariableBoolComparisonOperation> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GlobalVariableData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GlobalVariableIntAssignOperation> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GlobalVariableIntComparisonOperation> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GlobalVariableMetadata> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GlobalVariableStringAssignOperation> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GlobalVariableStringComparisonOperation> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.InventoryUIData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.ItemCatalogSlot> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.ItemLocation> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.KeywordCategory> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.MiniGameRandomnessData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.MoveCommand> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.NoticeBoardSaveData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.QuestHeaderMessageFormat> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.QuestMessageFormat> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.QuestType> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.RankUpMessageFormat> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.SaveFileLoadUIData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.SaveSlotData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.StatusEffectArgument> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.TutorialMessageFormat> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.UnityEventItemUnityEventDisplayableCategoryFilter> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.UnlockCatEncyclopediaDrawingTargetAction> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.UnlockEncyclopediaDrawingTargetAction> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.ZoneEnterMessageFormat> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // Types from nested TalviNex namespaces start here. The argument must name the exact
			 // type. A call made with a base class or interface creates a different instantiation
			 // and does not cover the types derived from it.
			 IBlackboardExtensions.GetVariable<TalviNex.AudioControl.GlobalAudio> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Commerce.Price> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Core.ContentDatabase.InventoryPredefinedRule> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Core.ContentDatabase.Puzzle.SignalType> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // This UIntPtr is the project's own type in TalviNex.Core.LowLevelData, not
			 // System.UIntPtr. Keep it fully qualified so the two are never confused.
			 IBlackboardExtensions.GetVariable<TalviNex.Core.LowLevelData.UIntPtr> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Grabbing.Data.GrabbableObjectData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Grabbing.Data.ObjectGrabberData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // This Attribute is the type reached through TalviNex.GridBuildingSystem.PropData,
			 // not System.Attribute. The full path is what keeps the two apart.
			 IBlackboardExtensions.GetVariable<TalviNex.GridBuildingSystem.PropData.Attribute> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GridBuildingSystem.CursorState> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GridBuildingSystem.GridRegion> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GridBuildingSystem.PropState> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GridBuildingSystem.ThumbnailData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.GridBuildingSystem.UI.PropFilterViewData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // TalviNex.Hangable.Weight and TalviNex.Puzzles.RainbowForest.Weight are different
			 // types that share a name. Each needs its own line.
			 IBlackboardExtensions.GetVariable<TalviNex.Hangable.Weight> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.MailSystem.AddItemFailsafeSendMail> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Puzzles.RainbowForest.Weight> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Time.AbsoluteTime> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Time.GameDateTime> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.Time.GameTime> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.UI.Core.UVMP.Shared.AdjustCounterType> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // This CursorState is separate from the one in TalviNex.GridBuildingSystem, so both
			 // lines are required.
			 IBlackboardExtensions.GetVariable<TalviNex.UI.Core.UVMP.Shared.CursorState> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.UI.MailBox.MailListCategoryType> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.UI.Manufacture.ManufactureUICraftRecipeDataModel> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.VisualControl.LightData> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<TalviNex.VisualControl.VisualPreset> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // UnityEngine types resume after the TalviNex group. LayerMask is a Unity struct. The
			 // three lines after it name enums nested inside Unity classes, so the outer class is
			 // part of each path.
			 IBlackboardExtensions.GetVariable<UnityEngine.LayerMask> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.TouchScreenKeyboard.Status> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 IBlackboardExtensions.GetVariable<UnityEngine.Tilemaps.TilemapRenderer.SortOrder> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
			 // This is the end of the list. A new type can go here or next to its namespace group
			 // with the same result.
			 IBlackboardExtensions.GetVariable<UnityEngine.UIElements.DropdownMenuAction.Status> ((NodeCanvas.Framework.IBlackboard)o, (System.String)(object)o);
		}

		/// <summary>
		/// The body is empty, so calling this method does nothing. It takes no part in the
		/// GetVariable calls above.
		/// </summary>
		void CustomSpoof(){
			
		}
	}
}
