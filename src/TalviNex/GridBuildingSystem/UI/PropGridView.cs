/*
 * Drives a scrollable grid of prop slots on top of FancyGridView and keeps the selected index in
 * the shared PropGridContext. GetIndexFromDirection turns a directional move into an index, and
 * the grid then scrolls or jumps to it. Every selection change goes through UpdateSelection. It
 * refreshes the cells so that the selected cell writes its data back into the context, then raises
 * the selection event with that data and index.
 */
using FancyScrollView;
using NaughtyAttributes;
using TalviNex.UI.GridBuildingSystem.Shared;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UIElements;
using UnityEngine.UI;

namespace TalviNex.GridBuildingSystem.UI
{
    public class PropGridView : FancyGridView<PropSlotData, PropGridContext>
    {
        [SerializeField] private PropSlotCell _slotPrefab;

        [SerializeField] private UnityEvent<PropSlotData, int> _onUpdateSelection;

        /// <summary>
        /// Wraps the serialized UnityEvent so that listeners added in code and in the inspector
        /// share one invocation list.
        /// </summary>
        public event UnityAction<PropSlotData, int> OnUpdateSelection
        {
            add => _onUpdateSelection.AddListener(value);
            remove => _onUpdateSelection.RemoveListener(value);
        }

        protected override bool Scrollable => true;

        protected override void SetupCellTemplate()
        {
            Setup<CellGroup>(_slotPrefab);
        }


        /// <summary>
        /// Returns true only when the move produced a new index. For example, pressing Left on the
        /// first cell of a row scrolls to the same index and returns false.
        /// </summary>
        public bool ScrollTo(MoveDirection direction, float duration, EasingCore.Ease ease)
        {
            var currentIndex = Context.SelectedIndex;
            var index = GetIndexFromDirection(Context.SelectedIndex, direction);
            ScrollTo(index, duration, ease);
            return index != currentIndex;
        }

        public void ScrollTo(int index, float duration, EasingCore.Ease ease)
        {
            UpdateSelection(index);
            // The selection is updated before the animated scroll starts, and 0.5f is the
            // alignment passed to the base scroll.
            base.ScrollTo(index, duration, ease, 0.5f);
        }

        public void ValidateAndJumpToSelection(bool force = false)
        {
            // An in-range selection is left alone unless forced. Otherwise the index is clamped,
            // so 15 with 10 items becomes 9.
            if (Context.SelectedIndex >= 0 && Context.SelectedIndex <= DataCount - 1 && force == false)
            {
                return;
            }

            int index = Mathf.Clamp(Context.SelectedIndex, 0, DataCount - 1);

            JumpTo(index, force);
        }

        public bool JumpTo(MoveDirection direction)
        {
            var currentIndex = Context.SelectedIndex;
            var index = GetIndexFromDirection(Context.SelectedIndex, direction);
            JumpTo(index);
            return index != currentIndex;
        }

        public void JumpTo(int index, bool force = false)
        {
            // An out-of-range index resets to 0 instead of being clamped. The scroll is immediate
            // because the duration is zero.
            if (index >= DataCount || index < 0) index = 0;
            ScrollTo(index, 0.0f, 0.5f);
            UpdateSelection(index, force);
        }

        public void ResetSelectedIndex()
        {
            Context.SelectedIndex = 0;
        }

        public void SetBlockingFocus(bool value)
        {
            Context.BlockingFocus = value;
        }

        public void RefreshView()
        {
            Refresh();
        }

        void UpdateSelection(int index, bool force = false)
        {
            if (force == false && Context.SelectedIndex == index)
            {
                return;
            }

            // Clearing SelectedData first means the event carries only what the matching cell's
            // UpdateContent writes during Refresh, or null if no cell writes it.
            Context.SelectedData = null;

            Context.SelectedIndex = index;
            Refresh();

            _onUpdateSelection.Invoke(Context.SelectedData, Context.SelectedIndex);
        }

        /// <summary>
        /// startAxisCellCount is the number of cells per row, and any move that would leave the row
        /// or the data keeps the current index. With 4 per row and 10 items: Left from 4 stays
        /// because 4 % 4 == 0, Right from 7 stays because 8 % 4 == 0, Up from 2 stays because it
        /// gives -2, and Down from 7 stays because 11 &gt; 9.
        /// </summary>
        int GetIndexFromDirection(int currentIndex, MoveDirection direction)
        {
            var index = currentIndex;
            switch (direction)
            {
                case MoveDirection.Left:
                    index--;
                    if (currentIndex % startAxisCellCount == 0)
                    {
                        index = currentIndex;
                    }

                    break;

                case MoveDirection.Right:


                    index++;
                    if ((currentIndex + 1) % startAxisCellCount == 0 || index > DataCount - 1)
                    {
                        index = currentIndex;
                    }

                    break;

                case MoveDirection.Up:
                    index -= startAxisCellCount;
                    if (index < 0)
                    {
                        index = currentIndex;
                    }

                    break;

                case MoveDirection.Down:
                    index += startAxisCellCount;
                    if (index > DataCount - 1)
                    {
                        index = currentIndex;
                    }

                    break;
            }

            return index;
        }

        /// <summary>
        /// This is the concrete group type passed to Setup, and it adds nothing to
        /// DefaultCellGroup.
        /// </summary>
        class CellGroup : DefaultCellGroup
        {
        }
    }
}
