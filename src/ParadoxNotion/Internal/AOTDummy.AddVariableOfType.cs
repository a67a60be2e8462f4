/*
 * Names one closed generic instantiation of IBlackboardExtensions.AddVariable<T> per listed type,
 * from primitives and Unity structs to inventory, crafting, UI, time and grid-building types. The
 * method returns nothing and keeps no state of its own. Each call casts the same member o to
 * IBlackboard and string only so the call fits the method's signature. Ahead-of-time builds such
 * as IL2CPP can only run a generic method over a value type if that exact instantiation appears
 * somewhere in the code, and each line here supplies one. The calls are independent, so their
 * order carries no meaning.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using PlayFab;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Crafting;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex;
using TalviNex.AudioControl;
using TalviNex.Commerce;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Puzzle;
using TalviNex.Core.LowLevelData;
using TalviNex.Grabbing.Data;
using TalviNex.GridBuildingSystem;
using TalviNex.GridBuildingSystem.UI;
using TalviNex.Time;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.MailBox;
using TalviNex.UI.Manufacture;
using TalviNex.VisualControl;

namespace ParadoxNotion.Internal {
    partial class AOTDummy {
        /// <summary>
        /// Each statement follows the same shape, AddVariable&lt;T&gt;((IBlackboard)o, (string)o),
        /// and only T changes. To cover another type, add one more line in that shape. Every type
        /// named here has to resolve through the using directives above or through a fully
        /// qualified name, or the file stops compiling. What any call would do at run time depends
        /// on AddVariable and on o, neither of which is defined here.
        /// </summary>
        void NodeCanvas_Framework_IBlackboardExtensions_AddVariable_2() {
            // Built-in numeric and boolean types come first. Each one needs its own line, because
            // an instantiation for int does not cover float, double or bool.
            IBlackboardExtensions.AddVariable<bool>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<float>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<int>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<double>((IBlackboard)o, (string)o);
            // The Unity value types from here down to Ray come from the UnityEngine import. The
            // list covers vectors, rotation, animation keyframes, bounds, color, rectangles and
            // physics contact and hit results in both their 3D and 2D forms.
            IBlackboardExtensions.AddVariable<Vector2>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Vector3>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Vector4>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Quaternion>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Keyframe>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Bounds>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Color>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Rect>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ContactPoint>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ContactPoint2D>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<RaycastHit>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<RaycastHit2D>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Ray>((IBlackboard)o, (string)o);
            // Space and UIVisibility are single named types resolved through the imports, so they
            // need no qualifier.
            IBlackboardExtensions.AddVariable<Space>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<UIVisibility>((IBlackboard)o, (string)o);
            // Three different types share the simple name Status, so each one is written with its
            // global:: path. The full path pins the exact type no matter which namespaces are
            // imported, and an unqualified Status could bind to the wrong one or become ambiguous.
            IBlackboardExtensions.AddVariable<global::andywiecko.BurstTriangulator.Status>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::Mono.CSharp.FieldBase.Status>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::NodeCanvas.Framework.Status>((IBlackboard)o, (string)o);
            // The block from here through PluginContractKey uses unqualified names, so each type
            // must come from one of the imported namespaces. That block includes the inventory,
            // crafting and exchange namespaces. If one of those using lines were removed, the
            // matching entries here would no longer resolve.
            IBlackboardExtensions.AddVariable<GraphLoadData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<DynamicItemCategory>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<InventoryObjectType>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Relation>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ItemID>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<AttributeInfo>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ItemAmount>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ItemCategoryAmount>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ItemCategoryWithString>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ItemDefinitionAmount>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ItemInfo>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<CraftingResult>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<CurrencyAmount>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<CurrencyExchangeRate>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<PluginContract>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<PluginContractKey>((IBlackboard)o, (string)o);
            // These TalviNex types are written in full even though TalviNex is imported. The full
            // form still picks the same type, and it stays correct if another imported namespace
            // adds a type with the same name.
            IBlackboardExtensions.AddVariable<global::TalviNex.AddItemFailsafeDropItem>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.AddItemFailsafeSendStorageBox>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.AddItemFailsafeStoryItem>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<BrewingUIData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ChainAction>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ClimberFallingHeightLevel>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ClimberState>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<DeliveryUIData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<EncyclopediaUIData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.GlobalVariableBoolAssignOperation>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.GlobalVariableBoolComparisonOperation>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.GlobalVariableData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.GlobalVariableIntAssignOperation>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.GlobalVariableIntComparisonOperation>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.GlobalVariableMetadata>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.GlobalVariableStringAssignOperation>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.GlobalVariableStringComparisonOperation>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<InventoryUIData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ItemCatalogSlot>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.ItemLocation>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.KeywordCategory>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<MiniGameRandomnessData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.MoveCommand>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<NoticeBoardSaveData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<QuestHeaderMessageFormat>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<QuestMessageFormat>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.QuestType>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<RankUpMessageFormat>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<SaveFileLoadUIData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<SaveSlotData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.StatusEffectArgument>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<TutorialMessageFormat>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<UnityEventItemUnityEventDisplayableCategoryFilter>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.UnlockCatEncyclopediaDrawingTargetAction>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.UnlockEncyclopediaDrawingTargetAction>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ZoneEnterMessageFormat>((IBlackboard)o, (string)o);
            // The names from GlobalAudio to SignalType rely on the imported TalviNex
            // sub-namespaces, such as the audio, commerce and content-database namespaces.
            IBlackboardExtensions.AddVariable<GlobalAudio>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<Price>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<InventoryPredefinedRule>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<SignalType>((IBlackboard)o, (string)o);
            // The full path picks the UIntPtr type declared in TalviNex.Core.LowLevelData, rather
            // than any other type with the same simple name.
            IBlackboardExtensions.AddVariable<global::TalviNex.Core.LowLevelData.UIntPtr>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<GrabbableObjectData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ObjectGrabberData>((IBlackboard)o, (string)o);
            // Attribute is nested inside PropData, so it is reached through its containing type.
            // That path also keeps it apart from any other type with the simple name Attribute.
            IBlackboardExtensions.AddVariable<global::TalviNex.GridBuildingSystem.PropData.Attribute>((IBlackboard)o, (string)o);
            // CursorState exists both here and in TalviNex.UI.Core.UVMP.Shared, and both
            // namespaces are imported. An unqualified CursorState would therefore be ambiguous,
            // which is why this line and the one further down each spell out their namespace.
            IBlackboardExtensions.AddVariable<global::TalviNex.GridBuildingSystem.CursorState>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<GridRegion>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<PropState>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ThumbnailData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<PropFilterViewData>((IBlackboard)o, (string)o);
            // Two unrelated types are both named Weight, one under TalviNex.Hangable and one under
            // TalviNex.Puzzles.RainbowForest. Neither namespace is imported, so both must be
            // written in full. AddItemFailsafeSendMail between them is handled the same way.
            IBlackboardExtensions.AddVariable<global::TalviNex.Hangable.Weight>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.MailSystem.AddItemFailsafeSendMail>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<global::TalviNex.Puzzles.RainbowForest.Weight>((IBlackboard)o, (string)o);
            // The three time types resolve through the TalviNex.Time import. Each one needs its
            // own instantiation even if they relate to one another.
            IBlackboardExtensions.AddVariable<AbsoluteTime>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<GameDateTime>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<GameTime>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<AdjustCounterType>((IBlackboard)o, (string)o);
            // This is the second CursorState, the one in the shared UI namespace, kept apart from
            // the grid-building one above by its full path.
            IBlackboardExtensions.AddVariable<global::TalviNex.UI.Core.UVMP.Shared.CursorState>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<MailListCategoryType>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<ManufactureUICraftRecipeDataModel>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<LightData>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<VisualPreset>((IBlackboard)o, (string)o);
            // LayerMask is written with its namespace, although the UnityEngine import alone would
            // also resolve it.
            IBlackboardExtensions.AddVariable<UnityEngine.LayerMask>((IBlackboard)o, (string)o);
            // The last three entries are types nested inside Unity classes, so each is named
            // through its outer type. TouchScreenKeyboard.Status and DropdownMenuAction.Status
            // also share the simple name Status with the three entries above. Only their outer
            // type tells them apart.
            IBlackboardExtensions.AddVariable<TouchScreenKeyboard.Status>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<TilemapRenderer.SortOrder>((IBlackboard)o, (string)o);
            IBlackboardExtensions.AddVariable<UnityEngine.UIElements.DropdownMenuAction.Status>((IBlackboard)o, (string)o);
        }
    }
}
