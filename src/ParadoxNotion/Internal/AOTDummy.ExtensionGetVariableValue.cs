/*
 * Forces one closed instantiation of the NodeCanvas extension method GetVariableValue<T> for each
 * type in a long list, by naming every instantiation in a call inside a single method. With
 * ahead-of-time compilation, native code for a generic method over a value type is produced only
 * for the type arguments the build can see referenced. Listing the types here makes a typed
 * blackboard read available at run time for each of them. Every call passes a default IBlackboard
 * and a default string, which are both null, and discards its result. Only the type argument
 * carries meaning, the calls share no state, and their order has no effect.
 */
namespace ParadoxNotion.Internal
{
    internal partial class AOTDummy
    {
        /// <summary>
        /// Private, parameterless and void. The body is a flat run of independent calls with no
        /// branches, loops or locals, so adding or removing a type touches exactly one line. Each
        /// call names the extension through its static class, IBlackboardExtensions, instead of
        /// using extension syntax on a receiver. That lets the receiver be written inline as
        /// default(IBlackboard) without declaring a variable. The trailing digit in the method name
        /// is part of its identifier and has no role in the body.
        /// </summary>
        void NodeCanvas_Framework_IBlackboardExtensions_GetVariableValue_3()
        {
            // Boolean and numeric primitives come first. Each is a value type, so its
            // instantiation of GetVariableValue is specialised on its own and has to be named here
            // explicitly. The arguments are typed defaults rather than a bare null literal so that
            // both parameter types are fixed in the call.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<bool>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<float>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<int>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<double>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Unity math and geometry structs run through Rect. Like the primitives they are value
            // types, so a blackboard read of, for example, a Vector3 variable depends on this
            // exact line being present.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Vector2>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Vector3>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Vector4>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Quaternion>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Keyframe, Bounds, Color and Rect follow the vector and rotation structs. Grouping by
            // kind only aids reading, since the position of a call changes nothing.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Keyframe>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Bounds>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Color>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Rect>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Result structs from Unity physics queries and contacts, in both their 3D and 2D
            // forms. Each dimension is a separate struct type and therefore needs its own line.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.ContactPoint>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.ContactPoint2D>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.RaycastHit>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.RaycastHit2D>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Ray is a plain struct, while Space on the next line is an enum. Enums are value
            // types as well, so they need their own instantiation just like structs.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Ray>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Space>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // The global:: prefix makes name lookup start at the global namespace. Without it, a
            // type named UIVisibility nearer to ParadoxNotion.Internal would be found first, and
            // the call would instantiate the wrong type.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<global::UIVisibility>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<andywiecko.BurstTriangulator.Status>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<global::Mono.CSharp.FieldBase.Status>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<global::NodeCanvas.Framework.Status>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // GraphLoadData comes from NodeCanvas's own internal namespace, so blackboard reads of
            // the framework's load data are covered alongside user types.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<global::NodeCanvas.Framework.Internal.GraphLoadData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.DynamicItemCategory>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.InventoryObjectType>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.Relation>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.AttributeSystem.ItemID>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.DataStructures.AttributeInfo>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.DataStructures.ItemAmount>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryAmount>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.DataStructures.ItemCategoryWithString>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.DataStructures.ItemDefinitionAmount>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Crafting results and exchange amounts and rates finish the inventory library group.
            // Removing one of these lines can leave that type's blackboard read without native
            // code in an ahead-of-time build.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Crafting.CraftingResult>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Exchange.CurrencyAmount>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<Opsive.UltimateInventorySystem.Exchange.CurrencyExchangeRate>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Two contract types from a service plugin namespace. They are covered in the same way
            // as every other type, with no special handling.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<PlayFab.PluginContract>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<PlayFab.PluginContractKey>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.AddItemFailsafeDropItem>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.AddItemFailsafeSendStorageBox>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.AddItemFailsafeStoryItem>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.BrewingUIData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.ChainAction>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.ClimberFallingHeightLevel>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.ClimberState>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.DeliveryUIData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.EncyclopediaUIData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Assign and comparison operation types for bool, int and string globals each appear
            // as separate lines, as do the data and metadata types for global variables. No single
            // line covers the whole family.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GlobalVariableBoolAssignOperation>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GlobalVariableBoolComparisonOperation>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GlobalVariableData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GlobalVariableIntAssignOperation>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GlobalVariableIntComparisonOperation>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GlobalVariableMetadata>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GlobalVariableStringAssignOperation>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GlobalVariableStringComparisonOperation>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // UI data, slot, location and category types continue the alphabetical run. Each is a
            // distinct type argument, even where several names share a suffix such as UIData or
            // MessageFormat.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.InventoryUIData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.ItemCatalogSlot>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.ItemLocation>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.KeywordCategory>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.MiniGameRandomnessData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.MoveCommand>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.NoticeBoardSaveData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // The message format types for quest headers, quests, rank-ups, tutorials and zone
            // entry each get their own instantiation. They are separate types despite their
            // parallel names.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.QuestHeaderMessageFormat>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.QuestMessageFormat>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.QuestType>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.RankUpMessageFormat>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.SaveFileLoadUIData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.SaveSlotData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.StatusEffectArgument>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.TutorialMessageFormat>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.UnityEventItemUnityEventDisplayableCategoryFilter>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.UnlockCatEncyclopediaDrawingTargetAction>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.UnlockEncyclopediaDrawingTargetAction>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.ZoneEnterMessageFormat>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Types in the game's sub-namespaces begin here. Their full paths are written out
            // because several short names repeat elsewhere in the list.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.AudioControl.GlobalAudio>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Commerce.Price>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Core.ContentDatabase.InventoryPredefinedRule>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Core.ContentDatabase.Puzzle.SignalType>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // This UIntPtr is the game's own type in its LowLevelData namespace, not
            // System.UIntPtr. The namespace prefix decides which one is instantiated, so
            // shortening this name could silently switch to the system type.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Core.LowLevelData.UIntPtr>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // The two grabbing data types are listed together under their shared Data namespace.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Grabbing.Data.GrabbableObjectData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Grabbing.Data.ObjectGrabberData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GridBuildingSystem.PropData.Attribute>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GridBuildingSystem.CursorState>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GridBuildingSystem.GridRegion>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GridBuildingSystem.PropState>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GridBuildingSystem.ThumbnailData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.GridBuildingSystem.UI.PropFilterViewData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Hangable.Weight>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.MailSystem.AddItemFailsafeSendMail>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Puzzles.RainbowForest.Weight>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Absolute time, game date-time and game time are three distinct types. A blackboard
            // variable of each kind relies on its own line here.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Time.AbsoluteTime>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Time.GameDateTime>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.Time.GameTime>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // UI counter, cursor, mail list and manufacture recipe types follow, each qualified
            // down to its UI sub-namespace.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.UI.Core.UVMP.Shared.AdjustCounterType>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.UI.Core.UVMP.Shared.CursorState>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.UI.MailBox.MailListCategoryType>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.UI.Manufacture.ManufactureUICraftRecipeDataModel>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // The lighting and visual preset types close the game's own group.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.VisualControl.LightData>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<TalviNex.VisualControl.VisualPreset>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // The list ends with further Unity types. LayerMask is a struct, and the last three
            // lines name enums nested inside Unity classes, so each is a value type needing its
            // own line.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.LayerMask>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.TouchScreenKeyboard.Status>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.Tilemaps.TilemapRenderer.SortOrder>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
            // Last call in the list. Nothing follows it in the method, so extending the list means
            // adding a new line with the same shape: the fully qualified type argument, a default
            // IBlackboard and a default string.
            global::NodeCanvas.Framework.IBlackboardExtensions.GetVariableValue<UnityEngine.UIElements.DropdownMenuAction.Status>(default(global::NodeCanvas.Framework.IBlackboard), default(string));
        }
    }
}
