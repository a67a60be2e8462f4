/*
 * Holds the player's ordered tool list and the index of the tool in hand. A tool can be equipped
 * only when it is available and, while a restriction set is present, of a listed type; ChangeTool
 * refuses while the current tool is in use. Stepping to the next or previous tool wraps around the
 * list and skips tools that cannot be equipped. Every change calls OnJustBeforeChange on the
 * outgoing tool and then raises OnToolChanged with both tools and the direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The player's tools in their selection order, and which one is in hand. Only available tools can be
    /// equipped; while a restriction is set (e.g. by a cutscene) only the listed types can. Changing tools is
    /// refused while the tool in hand is being used.
    /// </summary>
    public class ToolController : MonoBehaviour
    {
        public delegate void ToolChangedCallback(Tool previousTool, Tool currentTool, int direction, bool withoutAudio);

        [SerializeField] private List<Tool> _tools = new List<Tool>();
        /// <summary>
        /// Serialized as is; an index outside the list makes CurrentTool null.
        /// </summary>
        [SerializeField] private int _currentToolIndex;
        [Tooltip("도구 HUD의 좌우 변경 대신 도구 선택 창으로만 도구를 바꿉니다.")]
        [SerializeField] private bool _disableLegacyControls;

        /// <summary>
        /// Null means no restriction; an empty set means no type can be equipped.
        /// </summary>
        private HashSet<Tool.Type> _restrictedToolTypes;

        public event ToolChangedCallback OnToolChanged;

        public IReadOnlyList<Tool> Tools => _tools;
        public bool DisableLegacyControls => _disableLegacyControls;
        public int CurrentToolIndex => _currentToolIndex;
        public Tool CurrentTool => _currentToolIndex >= 0 && _currentToolIndex < _tools.Count ? _tools[_currentToolIndex] : null;
        public Tool.Type CurrentToolType => CurrentTool ? CurrentTool.ToolType : Tool.Type.None;
        /// <summary>
        /// With nothing in hand any change is allowed.
        /// </summary>
        public bool CanChangeTool => !CurrentTool || !CurrentTool.Using;

        /// <summary>
        /// Returns the first tool of that type when several share it.
        /// </summary>
        private Tool FindTool(Tool.Type type) => _tools.FirstOrDefault(tool => tool && tool.ToolType == type);

        private bool IsEquippable(Tool tool) =>
            tool && tool.IsAvailable && (_restrictedToolTypes == null || _restrictedToolTypes.Contains(tool.ToolType));

        public bool IsAvailableTool(Tool.Type type)
        {
            var tool = FindTool(type);
            // Ignores any restriction, unlike IsEquippable.
            return tool && tool.IsAvailable;
        }

        public void SetAvailableTool(Tool.Type type) => SetAvailable(FindTool(type), true);
        public void SetUnavailableTool(Tool.Type type) => SetAvailable(FindTool(type), false);
        public void SetAvailableTool(int index) => SetAvailable(index >= 0 && index < _tools.Count ? _tools[index] : null, true);
        public void SetUnavailableTool(int index) => SetAvailable(index >= 0 && index < _tools.Count ? _tools[index] : null, false);

        public void SetAvailableAllTools()
        {
            foreach (var tool in _tools)
                SetAvailable(tool, true);
        }

        private void SetAvailable(Tool tool, bool available)
        {
            if (!tool)
                return;

            tool.IsAvailable = available;
            // A tool in hand that can no longer be used is put away for the next usable one.
            if (tool == CurrentTool && !IsEquippable(tool))
                EquipNearestTool(1, true);
        }

        public void EquipTool(Tool.Type type)
        {
            // An unknown type gives index -1, or the index of a null slot, and either fails the
            // test below.
            var index = _tools.IndexOf(FindTool(type));
            if (index >= 0 && IsEquippable(_tools[index]))
                ChangeTool(index, index >= _currentToolIndex ? 1 : -1, false);
        }

        public void EquipNextTool() => EquipNearestTool(1, false);

        public void EquipPreviousTool() => EquipNearestTool(-1, false);

        private void EquipNearestTool(int direction, bool withoutAudio)
        {
            // Steps run 1 to Count, so the last one lands on the current index, which ChangeTool
            // ignores; an empty list skips the loop and avoids a modulo by zero.
            for (int step = 1; step <= _tools.Count; step++)
            {
                // Adding Count before the second modulo keeps the index non-negative: with 5 tools
                // at index 0 going back, (-1 % 5 + 5) % 5 = 4.
                var index = ((_currentToolIndex + direction * step) % _tools.Count + _tools.Count) % _tools.Count;
                if (IsEquippable(_tools[index]))
                {
                    ChangeTool(index, direction, withoutAudio);
                    return;
                }
            }
        }

        private void ChangeTool(int index, int direction, bool withoutAudio)
        {
            // A refused change leaves the index and events untouched, so callers get no sign of
            // the refusal.
            if (index == _currentToolIndex || !CanChangeTool)
                return;

            var previousTool = CurrentTool;
            // Called before the index moves, so the outgoing tool is still current during the
            // call.
            if (previousTool)
                previousTool.OnJustBeforeChange();

            _currentToolIndex = index;
            OnToolChanged?.Invoke(previousTool, CurrentTool, direction, withoutAudio);
        }

        public void ButtonPressCurrentTool()
        {
            if (IsEquippable(CurrentTool))
                CurrentTool.ButtonPress();
        }

        public void ButtonReleaseCurrentTool()
        {
            // Release and UseEnd do not check IsEquippable, so a press or use already begun can
            // still end after the tool stops being equippable.
            if (CurrentTool)
                CurrentTool.ButtonRelease();
        }

        public void UseStartCurrentTool()
        {
            if (IsEquippable(CurrentTool))
                CurrentTool.UseStart();
        }

        public void UseEndCurrentTool()
        {
            if (CurrentTool && CurrentTool.Using)
                CurrentTool.UseEnd();
        }

        /// <summary>
        /// Until ReleaseRestrictedTools, only the given types can be equipped; the tool in hand is changed if it
        /// is not one of them.
        /// </summary>
        public void RestrictAvailableToolsWithinArguments(params Tool.Type[] availableToolTypes)
        {
            // A null argument becomes an empty set, which blocks every tool rather than lifting
            // the restriction.
            _restrictedToolTypes = new HashSet<Tool.Type>(availableToolTypes ?? Array.Empty<Tool.Type>());
            // The change is silent; when nothing listed is equippable, the current tool stays in
            // hand.
            if (!IsEquippable(CurrentTool))
                EquipNearestTool(1, true);
        }

        public void ReleaseRestrictedTools()
        {
            // Lifting the restriction does not equip anything; the tool in hand stays.
            _restrictedToolTypes = null;
        }
    }
}
