/*
 * Names the generic AddVariable extension once for each of a long list of concrete types, so that
 * a closed form of it (for example AddVariable<bool> or AddVariable<UnityEngine.Vector3>) appears
 * in code. The single method casts the same member o to the blackboard, the name and every value
 * type in turn and passes them to the extension. The lines do not depend on each other's results,
 * and each one adds exactly one instantiation. To cover a new type, add a line to the list; this
 * method has no explicit instantiation for any type that is not listed.
 */
using NodeCanvas.Framework;

namespace ParadoxNotion.Internal
{
    internal partial class AOTDummy
    {
        /// <summary>
        /// The method takes no parameters and returns nothing; all its inputs come from the member
        /// o, and its effect is the set of AddVariable&lt;T&gt; calls written in its body. The
        /// trailing number is part of the name as it stands.
        /// </summary>
        private void NodeCanvas_Framework_IBlackboardExtensions_AddVariable_1()
        {
            // Both locals are read from the same member, so every call below uses one blackboard
            // receiver and one variable name; only the type argument and the value cast differ
            // between lines.
            var blackboard = (IBlackboard)o;
            var varName = (string)o;

            // Each line follows one pattern: the type in the angle brackets and the type in the
            // cast are identical. If they differed, the call could bind to another instantiation
            // through type inference or fail to compile, and the intended closed form would be
            // missing.
            blackboard.AddVariable<bool>(varName, (bool)o);
            blackboard.AddVariable<float>(varName, (float)o);
            blackboard.AddVariable<int>(varName, (int)o);
            blackboard.AddVariable<double>(varName, (double)o);
            // Types from UnityEngine are written with full namespace qualification because the
            // file imports only NodeCanvas.Framework. Without the prefix, names such as Vector2 or
            // Color would not resolve here.
            blackboard.AddVariable<UnityEngine.Vector2>(varName, (UnityEngine.Vector2)o);
            blackboard.AddVariable<UnityEngine.Vector3>(varName, (UnityEngine.Vector3)o);
            blackboard.AddVariable<UnityEngine.Vector4>(varName, (UnityEngine.Vector4)o);
            blackboard.AddVariable<UnityEngine.Quaternion>(varName, (UnityEngine.Quaternion)o);
            blackboard.AddVariable<UnityEngine.Keyframe>(varName, (UnityEngine.Keyframe)o);
            blackboard.AddVariable<UnityEngine.Bounds>(varName, (UnityEngine.Bounds)o);
            blackboard.AddVariable<UnityEngine.Color>(varName, (UnityEngine.Color)o);
            blackboard.AddVariable<UnityEngine.Rect>(varName, (UnityEngine.Rect)o);
            // Physics result types such as contact points and raycast hits get their own lines.
            // Each generic instantiation is separate, so AddVariable<UnityEngine.RaycastHit> gives
            // nothing to AddVariable<UnityEngine.RaycastHit2D>.
            blackboard.AddVariable<UnityEngine.ContactPoint>(varName, (UnityEngine.ContactPoint)o);
            blackboard.AddVariable<UnityEngine.ContactPoint2D>(varName, (UnityEngine.ContactPoint2D)o);
            blackboard.AddVariable<UnityEngine.RaycastHit>(varName, (UnityEngine.RaycastHit)o);
            blackboard.AddVariable<UnityEngine.RaycastHit2D>(varName, (UnityEngine.RaycastHit2D)o);
            blackboard.AddVariable<UnityEngine.Ray>(varName, (UnityEngine.Ray)o);
            blackboard.AddVariable<UnityEngine.Space>(varName, (UnityEngine.Space)o);
            // UIVisibility is written without a namespace, so it must resolve from the global
            // namespace, from ParadoxNotion.Internal or its parents, or from the imported
            // NodeCanvas.Framework. If it is moved elsewhere, this line needs a qualified name.
            blackboard.AddVariable<UIVisibility>(varName, (UIVisibility)o);
            // These three lines each pass a different type whose simple name is Status, from three
            // namespaces. The full paths keep them apart, and each one is its own instantiation. A
            // bare Status here would bind to the NodeCanvas.Framework one through the using
            // directive.
            blackboard.AddVariable<andywiecko.BurstTriangulator.Status>(varName, (andywiecko.BurstTriangulator.Status)o);
            blackboard.AddVariable<Mono.CSharp.FieldBase.Status>(varName, (Mono.CSharp.FieldBase.Status)o);
            blackboard.AddVariable<NodeCanvas.Framework.Status>(varName, (NodeCanvas.Framework.Status)o);
            // A type from the Internal sub-namespace still needs its full path, because importing
            // NodeCanvas.Framework does not bring its nested namespaces into scope.
            blackboard.AddVariable<NodeCanvas.Framework.Internal.GraphLoadData>(varName, (NodeCanvas.Framework.Internal.GraphLoadData)o);
            // These Opsive inventory types are listed one by one, grouped by namespace. Listing a
            // base or related type does not cover them, because every type argument yields its own
            // AddVariable instantiation.
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.DynamicItemCategory>(varName, (Opsive.UltimateInventorySystem.Core.DynamicItemCategory)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.InventoryObjectType>(varName, (Opsive.UltimateInventorySystem.Core.InventoryObjectType)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.Relation>(varName, (Opsive.UltimateInventorySystem.Core.Relation)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.AttributeSystem.ItemID>(varName, (Opsive.UltimateInventorySystem.Core.AttributeSystem.ItemID)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.DataStructures.AttributeInfo>(varName, (Opsive.UltimateInventorySystem.Core.DataStructures.AttributeInfo)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount>(varName, (Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryAmount>(varName, (Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryAmount)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryWithString>(varName, (Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryWithString)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemDefinitionAmount>(varName, (Opsive.UltimateInventorySystem.Core.DataStructures.ItemDefinitionAmount)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo>(varName, (Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Crafting.CraftingResult>(varName, (Opsive.UltimateInventorySystem.Crafting.CraftingResult)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Exchange.CurrencyAmount>(varName, (Opsive.UltimateInventorySystem.Exchange.CurrencyAmount)o);
            blackboard.AddVariable<Opsive.UltimateInventorySystem.Exchange.CurrencyExchangeRate>(varName, (Opsive.UltimateInventorySystem.Exchange.CurrencyExchangeRate)o);
            // Two separate PlayFab types each get their own instantiation. Listing one does not
            // cover the other.
            blackboard.AddVariable<PlayFab.PluginContract>(varName, (PlayFab.PluginContract)o);
            blackboard.AddVariable<PlayFab.PluginContractKey>(varName, (PlayFab.PluginContractKey)o);
            // The TalviNex entries run roughly alphabetically, first in the root namespace and
            // then by sub-namespace. Keeping that order makes duplicates easy to spot. A repeated
            // line would compile, but it only names an instantiation that already exists.
            blackboard.AddVariable<TalviNex.AddItemFailsafeDropItem>(varName, (TalviNex.AddItemFailsafeDropItem)o);
            blackboard.AddVariable<TalviNex.AddItemFailsafeSendStorageBox>(varName, (TalviNex.AddItemFailsafeSendStorageBox)o);
            blackboard.AddVariable<TalviNex.AddItemFailsafeStoryItem>(varName, (TalviNex.AddItemFailsafeStoryItem)o);
            blackboard.AddVariable<TalviNex.BrewingUIData>(varName, (TalviNex.BrewingUIData)o);
            blackboard.AddVariable<TalviNex.ChainAction>(varName, (TalviNex.ChainAction)o);
            blackboard.AddVariable<TalviNex.ClimberFallingHeightLevel>(varName, (TalviNex.ClimberFallingHeightLevel)o);
            blackboard.AddVariable<TalviNex.ClimberState>(varName, (TalviNex.ClimberState)o);
            blackboard.AddVariable<TalviNex.DeliveryUIData>(varName, (TalviNex.DeliveryUIData)o);
            blackboard.AddVariable<TalviNex.EncyclopediaUIData>(varName, (TalviNex.EncyclopediaUIData)o);
            blackboard.AddVariable<TalviNex.GlobalVariableBoolAssignOperation>(varName, (TalviNex.GlobalVariableBoolAssignOperation)o);
            blackboard.AddVariable<TalviNex.GlobalVariableBoolComparisonOperation>(varName, (TalviNex.GlobalVariableBoolComparisonOperation)o);
            blackboard.AddVariable<TalviNex.GlobalVariableData>(varName, (TalviNex.GlobalVariableData)o);
            blackboard.AddVariable<TalviNex.GlobalVariableIntAssignOperation>(varName, (TalviNex.GlobalVariableIntAssignOperation)o);
            blackboard.AddVariable<TalviNex.GlobalVariableIntComparisonOperation>(varName, (TalviNex.GlobalVariableIntComparisonOperation)o);
            blackboard.AddVariable<TalviNex.GlobalVariableMetadata>(varName, (TalviNex.GlobalVariableMetadata)o);
            blackboard.AddVariable<TalviNex.GlobalVariableStringAssignOperation>(varName, (TalviNex.GlobalVariableStringAssignOperation)o);
            blackboard.AddVariable<TalviNex.GlobalVariableStringComparisonOperation>(varName, (TalviNex.GlobalVariableStringComparisonOperation)o);
            blackboard.AddVariable<TalviNex.InventoryUIData>(varName, (TalviNex.InventoryUIData)o);
            blackboard.AddVariable<TalviNex.ItemCatalogSlot>(varName, (TalviNex.ItemCatalogSlot)o);
            blackboard.AddVariable<TalviNex.ItemLocation>(varName, (TalviNex.ItemLocation)o);
            blackboard.AddVariable<TalviNex.KeywordCategory>(varName, (TalviNex.KeywordCategory)o);
            blackboard.AddVariable<TalviNex.MiniGameRandomnessData>(varName, (TalviNex.MiniGameRandomnessData)o);
            blackboard.AddVariable<TalviNex.MoveCommand>(varName, (TalviNex.MoveCommand)o);
            blackboard.AddVariable<TalviNex.NoticeBoardSaveData>(varName, (TalviNex.NoticeBoardSaveData)o);
            blackboard.AddVariable<TalviNex.QuestHeaderMessageFormat>(varName, (TalviNex.QuestHeaderMessageFormat)o);
            blackboard.AddVariable<TalviNex.QuestMessageFormat>(varName, (TalviNex.QuestMessageFormat)o);
            blackboard.AddVariable<TalviNex.QuestType>(varName, (TalviNex.QuestType)o);
            blackboard.AddVariable<TalviNex.RankUpMessageFormat>(varName, (TalviNex.RankUpMessageFormat)o);
            blackboard.AddVariable<TalviNex.SaveFileLoadUIData>(varName, (TalviNex.SaveFileLoadUIData)o);
            blackboard.AddVariable<TalviNex.SaveSlotData>(varName, (TalviNex.SaveSlotData)o);
            blackboard.AddVariable<TalviNex.StatusEffectArgument>(varName, (TalviNex.StatusEffectArgument)o);
            blackboard.AddVariable<TalviNex.TutorialMessageFormat>(varName, (TalviNex.TutorialMessageFormat)o);
            blackboard.AddVariable<TalviNex.UnityEventItemUnityEventDisplayableCategoryFilter>(varName, (TalviNex.UnityEventItemUnityEventDisplayableCategoryFilter)o);
            blackboard.AddVariable<TalviNex.UnlockCatEncyclopediaDrawingTargetAction>(varName, (TalviNex.UnlockCatEncyclopediaDrawingTargetAction)o);
            blackboard.AddVariable<TalviNex.UnlockEncyclopediaDrawingTargetAction>(varName, (TalviNex.UnlockEncyclopediaDrawingTargetAction)o);
            blackboard.AddVariable<TalviNex.ZoneEnterMessageFormat>(varName, (TalviNex.ZoneEnterMessageFormat)o);
            // From here, types from nested TalviNex namespaces are qualified down to the last
            // namespace segment.
            blackboard.AddVariable<TalviNex.AudioControl.GlobalAudio>(varName, (TalviNex.AudioControl.GlobalAudio)o);
            blackboard.AddVariable<TalviNex.Commerce.Price>(varName, (TalviNex.Commerce.Price)o);
            blackboard.AddVariable<TalviNex.Core.ContentDatabase.InventoryPredefinedRule>(varName, (TalviNex.Core.ContentDatabase.InventoryPredefinedRule)o);
            blackboard.AddVariable<TalviNex.Core.ContentDatabase.Puzzle.SignalType>(varName, (TalviNex.Core.ContentDatabase.Puzzle.SignalType)o);
            // This UIntPtr is the one declared under TalviNex.Core.LowLevelData, not
            // System.UIntPtr. The full path picks it, and an instantiation over System.UIntPtr is
            // a different one that this list does not include.
            blackboard.AddVariable<TalviNex.Core.LowLevelData.UIntPtr>(varName, (TalviNex.Core.LowLevelData.UIntPtr)o);
            blackboard.AddVariable<TalviNex.Grabbing.Data.GrabbableObjectData>(varName, (TalviNex.Grabbing.Data.GrabbableObjectData)o);
            blackboard.AddVariable<TalviNex.Grabbing.Data.ObjectGrabberData>(varName, (TalviNex.Grabbing.Data.ObjectGrabberData)o);
            blackboard.AddVariable<TalviNex.GridBuildingSystem.PropData.Attribute>(varName, (TalviNex.GridBuildingSystem.PropData.Attribute)o);
            // CursorState appears twice, here and under TalviNex.UI.Core.UVMP.Shared further down.
            // They are different types, so both lines are needed, and each keeps its full path.
            blackboard.AddVariable<TalviNex.GridBuildingSystem.CursorState>(varName, (TalviNex.GridBuildingSystem.CursorState)o);
            blackboard.AddVariable<TalviNex.GridBuildingSystem.GridRegion>(varName, (TalviNex.GridBuildingSystem.GridRegion)o);
            blackboard.AddVariable<TalviNex.GridBuildingSystem.PropState>(varName, (TalviNex.GridBuildingSystem.PropState)o);
            blackboard.AddVariable<TalviNex.GridBuildingSystem.ThumbnailData>(varName, (TalviNex.GridBuildingSystem.ThumbnailData)o);
            blackboard.AddVariable<TalviNex.GridBuildingSystem.UI.PropFilterViewData>(varName, (TalviNex.GridBuildingSystem.UI.PropFilterViewData)o);
            // Weight also appears twice, under TalviNex.Hangable and
            // TalviNex.Puzzles.RainbowForest. Each is a separate type argument.
            blackboard.AddVariable<TalviNex.Hangable.Weight>(varName, (TalviNex.Hangable.Weight)o);
            blackboard.AddVariable<TalviNex.MailSystem.AddItemFailsafeSendMail>(varName, (TalviNex.MailSystem.AddItemFailsafeSendMail)o);
            blackboard.AddVariable<TalviNex.Puzzles.RainbowForest.Weight>(varName, (TalviNex.Puzzles.RainbowForest.Weight)o);
            // The three time types are separate instantiations even if they can be converted into
            // one another. Conversions between them do not affect which generic forms exist.
            blackboard.AddVariable<TalviNex.Time.AbsoluteTime>(varName, (TalviNex.Time.AbsoluteTime)o);
            blackboard.AddVariable<TalviNex.Time.GameDateTime>(varName, (TalviNex.Time.GameDateTime)o);
            blackboard.AddVariable<TalviNex.Time.GameTime>(varName, (TalviNex.Time.GameTime)o);
            blackboard.AddVariable<TalviNex.UI.Core.UVMP.Shared.AdjustCounterType>(varName, (TalviNex.UI.Core.UVMP.Shared.AdjustCounterType)o);
            blackboard.AddVariable<TalviNex.UI.Core.UVMP.Shared.CursorState>(varName, (TalviNex.UI.Core.UVMP.Shared.CursorState)o);
            blackboard.AddVariable<TalviNex.UI.MailBox.MailListCategoryType>(varName, (TalviNex.UI.MailBox.MailListCategoryType)o);
            blackboard.AddVariable<TalviNex.UI.Manufacture.ManufactureUICraftRecipeDataModel>(varName, (TalviNex.UI.Manufacture.ManufactureUICraftRecipeDataModel)o);
            blackboard.AddVariable<TalviNex.VisualControl.LightData>(varName, (TalviNex.VisualControl.LightData)o);
            blackboard.AddVariable<TalviNex.VisualControl.VisualPreset>(varName, (TalviNex.VisualControl.VisualPreset)o);
            // LayerMask sits after the TalviNex block rather than with the earlier UnityEngine
            // types. Its position changes nothing, because only the set of type arguments in this
            // method matters.
            blackboard.AddVariable<UnityEngine.LayerMask>(varName, (UnityEngine.LayerMask)o);
            // These last three lines pass types named Status that are nested in UnityEngine
            // classes. They are distinct from the three Status types above and from each other, so
            // each needs its own line with its full outer-class path.
            blackboard.AddVariable<UnityEngine.TouchScreenKeyboard.Status>(varName, (UnityEngine.TouchScreenKeyboard.Status)o);
            blackboard.AddVariable<UnityEngine.Tilemaps.TilemapRenderer.SortOrder>(varName, (UnityEngine.Tilemaps.TilemapRenderer.SortOrder)o);
            blackboard.AddVariable<UnityEngine.UIElements.DropdownMenuAction.Status>(varName, (UnityEngine.UIElements.DropdownMenuAction.Status)o);
        }
    }
}
