/*
 * Moves a cursor over a GridSpace in cell units and turns key presses into pick, place, select,
 * undo and return actions on a prop the cursor holds. Actions that change the grid go through
 * command objects run by ExecuteCommand. ExecuteCommand keeps only the last successful command in
 * LastCommand, so a later cancel, deselect or open-catalog press can undo it. HoldingPropData is
 * the shared state: a null PropData means the hand is empty, and both the key guide and the visual
 * switch on it, so most handlers end by refreshing them. Initialize must run before any key
 * handler, because it creates HoldingPropData and sets Grid and GridSpace.
 */
using NaughtyAttributes;
using TalviNex.GridBuildingSystem.Utility;
using TalviNex.UI;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;


namespace TalviNex.GridBuildingSystem
{
    public class GridCursor : MonoBehaviour
    {
        [SerializeField] private GridSpace _gridSpace;
        [SerializeField] private GridBuildingSystem _gridBuildingSystem;
        [SerializeField] private GridCursorSoundEvents _soundEvents;
        [FormerlySerializedAs("_localizedString")][SerializeField] private LocalizedString _unableToPlaceSystemMessage;
        [SerializeField] private LocalizedString _cannotPutInCatalogSystemMessage;

        [SerializeField] private GridCursorVisualController _gridCursorVisualController;

        [BoxGroup("KeyGuide")][SerializeField] private TalviNex.KeyGuideGroup _normalKeyGuideGroup;
        [BoxGroup("KeyGuide")][SerializeField] private TalviNex.KeyGuideGroup _holdingKeyGuideGroup;
        [BoxGroup("KeyGuide")][SerializeField] private GameObject _rotateKeyGuideContainer;

        public GridCursorHoldingPropData HoldingPropData;

        private Vector2Int _cellPosition;
        /// <summary>
        /// Setting the cell also moves the transform to that cell's local position in Grid, so Grid
        /// must be set first. Initialize sets Grid before it assigns Vector2Int.zero.
        /// </summary>
        public Vector2Int CellPosition
        {
            get => _cellPosition;
            set
            {
                _cellPosition = value;
                transform.localPosition = Grid.CellToLocal(_cellPosition.ToVector3Int());
            }
        }

        public void UpdateCursorVisual()
        {
            _gridCursorVisualController.UpdateVisual();
        }

        /// <summary>
        /// Shows the normal guide when nothing is held. Otherwise it shows the holding guide, and
        /// the rotate hint appears only when the held prop has more than one tile.
        /// </summary>
        private void UpdateKeyGuide()
        {
            if (HoldingPropData.PropData == null)
            {
                _normalKeyGuideGroup.Show();
                _holdingKeyGuideGroup.Hide();
                return;
            }

            _normalKeyGuideGroup.Hide();
            _holdingKeyGuideGroup.Show();

            _rotateKeyGuideContainer.SetActive(HoldingPropData.IsRotatable);
        }

        public IGridCursorOperationCommand LastCommand { get; set; }

        public Grid Grid { get; set; }
        public GridSpace GridSpace { get; set; }

        public void Initialize(Grid grid, GridSpace gridSpace)
        {
            void ThrowExceptions()
            {
                if (grid == null)
                {
                    throw new System.NullReferenceException($"[꾸미기] grid가 null입니다. null이 아닌 실제 값을 할당하세요.");
                }

                if (gridSpace == null)
                {
                    throw new System.NullReferenceException($"[꾸미기] gridSpace가 null입니다. null이 아닌 실제 값을 할당하세요.");
                }
            }

            // Validation runs before any field is written, so a null argument throws and leaves
            // the cursor's earlier state untouched.
            ThrowExceptions();

            Grid = grid;
            GridSpace = gridSpace;

            HoldingPropData = new GridCursorHoldingPropData();
            LastCommand = null;

            CellPosition = Vector2Int.zero;

            UpdateCursorVisual();
            UpdateKeyGuide();
        }

        public void OnPressActionKey()
        {
            PropState? propState = GridSpace.GetPropState(CellPosition);

            // With an empty hand over a prop, the prop is picked up and the cursor jumps to the
            // prop's stored Position. That Position can differ from the pressed cell.
            if (HoldingPropData.PropData == null && propState.HasValue)
            {
                bool pickProp = ExecuteCommand(new PickCommand(this, GridSpace, CellPosition));
                if (pickProp)
                {
                    CellPosition = propState.Value.Position;
                }
            }
            else if (ExecuteCommand(new PlaceCommand(this, GridSpace, CellPosition)))
            {
                // After a successful place the hand is emptied and LastCommand is cleared, so a
                // placement is never undone by a later cancel.
                SetHoldingPropData(null);

                LastCommand = null;

                _soundEvents.OnHoldingPropPlaced.Invoke();
            }
            else if (HoldingPropData.PropData != null)
            {
                // Reached only when a held prop failed to place. Pressing on an empty cell with an
                // empty hand does nothing and shows no message, because PlaceCommand fails when
                // nothing is held.
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_unableToPlaceSystemMessage.GetLocalizedString()));
            }

            UpdateCursorVisual();
            UpdateKeyGuide();
        }

        public void Move(Vector2Int moveAmount)
        {
            // Gives the footprint used for clamping. It is 1x1 when the hand is empty, and also
            // 1x1 for a Child prop while the current cell already holds a prop. Otherwise it is
            // the held prop's size in its current direction.
            Vector2Int GetHeldPropSize()
            {
                var propData = HoldingPropData.PropData;
                if (propData == null)
                {
                    return Vector2Int.one;
                }

                var toBeHidden = GridSpace.GetPropState(CellPosition).HasValue;
                var isToBeHiddenChild = propData.Attributes == PropData.Attribute.Child && toBeHidden;

                return isToBeHiddenChild ? Vector2Int.one : propData.GetTileData(HoldingPropData.Direction).Size;
            }

            // Example with bounds xMin 0 and xMax 10 and a rect width of 3: a requested x of 9
            // gives 9+3 > 10, so x becomes 7. A requested x of -2 becomes 0.
            Vector2Int ClampPoint(RectInt rect, RectInt bounds)
            {
                // 오른쪽이나 위쪽 기준으로 넘어가면 그 값을 고정해주고 땡, 왼쪽이나 아래로 넘어가면 bounds의 최솟값으로 땡겨줌 : bounds 기준
                int x = Mathf.Max(rect.xMin, bounds.xMin);
                int y = Mathf.Max(rect.yMin, bounds.yMin);

                if (x + rect.width > bounds.xMax)
                {
                    x = bounds.xMax - rect.width;
                }

                if (y + rect.height > bounds.yMax)
                {
                    y = bounds.yMax - rect.height;
                }

                return new Vector2Int(x, y);
            }

            // Move(Vector2Int.zero) only re-clamps the current cell. OnPressRotateKey and
            // PropSelectCommand call it that way after the footprint changes.
            var bounds = GridSpace.Bounds;
            var propSize = GetHeldPropSize();
            var rect = new RectInt(CellPosition + moveAmount, propSize);

            var oldPosition = CellPosition;
            CellPosition = ClampPoint(rect, bounds);

            // The move sound plays only while holding a prop and only when the clamped cell
            // actually changed, so pushing against an edge stays silent.
            if (HoldingPropData.PropData != null && oldPosition != CellPosition)
            {
                _soundEvents.OnHoldingPropMoved.Invoke();
            }

            UpdateCursorVisual();
        }

        public void OnPressRotateKey(int direction)
        {
            if (HoldingPropData.PropData != null && HoldingPropData.IsRotatable)
            {
                HoldingPropData.Rotate(direction);

                _soundEvents.OnHoldingPropRotated.Invoke();

                // Rotation can change the footprint, so the cursor is re-clamped to keep the prop
                // inside the bounds.
                Move(Vector2Int.zero);
                UpdateCursorVisual();
            }
        }

        public void OnPressOpenUIKey()
        {
            // With an empty hand, the undo history is dropped and the catalog opens. When holding,
            // the last command is undone first. That puts a picked prop back on the grid, or
            // returns a catalog selection to the inventory.
            if (HoldingPropData.PropData == null)
            {
                LastCommand = null;

                OpenUI();
                return;
            }

            UndoCommand();

            UpdateCursorVisual();
            UpdateKeyGuide();
            OpenUI();
        }

        public void OnPressedDeselectPropKey()
        {
            // 명령 객체의 종류가 종류이므로, 만약 무언가 이미 선택된 상황이고 이후에 명령 객체가 PropSelectCommand라면 Undo가 처리
            if (LastCommand is PropSelectCommand)
            {
                UndoCommand();
            }
            else
            {
                // Any other held prop goes into the player's inventory instead of being undone.
                ReturnProp();
            }

            UpdateCursorVisual();
            UpdateKeyGuide();
        }

        public void OnPressCancelKey()
        {
            // Cancel with an empty hand leaves build mode. With a prop in hand it undoes the last
            // command.
            if (HoldingPropData.PropData == null)
            {
                _gridBuildingSystem.Deactivate(); 
            }
            else
            {
                UndoCommand();
            }

            UpdateCursorVisual();
            UpdateKeyGuide();
        }

        public void SetHoldingPropData(PropData propData, PropRotation direction = PropRotation.Front, bool isStorable = true, string instanceID = "")
        {
            HoldingPropData.SetProp(propData, direction, isStorable, instanceID);
        }

        /// <summary>
        /// Puts selectedPropData into the hand only when the hand is empty, and records no command,
        /// so nothing here can be undone. The refresh runs in either case.
        /// </summary>
        public void GetHoldingPropData(PropData selectedPropData)
        {
            if (HoldingPropData.PropData == null)
            {
                SetHoldingPropData(selectedPropData);
            }

            UpdateCursorVisual();
            UpdateKeyGuide();
        }

        private void ReturnProp()
        {
            if (HoldingPropData.PropData != null)
            {
                // A non-storable prop stays in the hand, and the player gets a message instead.
                if (HoldingPropData.IsStorable == false)
                {
                    NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_cannotPutInCatalogSystemMessage.GetLocalizedString()));
                    return;
                }

                var playerInventory = _gridBuildingSystem.Player.GetComponentInChildren<PropDataInventoryOwner>();
                // Only the prop ID is returned to the inventory. The held instance ID is discarded
                // with the hand.
                playerInventory.Inventory.Return(HoldingPropData.PropData.ID);

                SetHoldingPropData(null);

                LastCommand = null;
            }
        }

        private void OpenUI()
        {
            var playerInventory = _gridBuildingSystem.Player.GetComponentInChildren<PropDataInventoryOwner>();
            UIManager.GetRootUI("DefaultUI").Open("GridCatalogUI", new UI.Model.UIData(playerInventory.Inventory, _gridSpace));
        }

        // 성공적으로 실행되었는지에 따라 플레이어가 프롭을 '들고 있는지'의 유무가 달라짐
        public bool ExecuteCommand(IGridCursorOperationCommand command)
        {
            // A null command or a failed Execute leaves the previous LastCommand in place. Only a
            // successful command replaces it.
            if (command is not null && command.Execute() == true)
            {
                LastCommand = command;

                UpdateCursorVisual();
                UpdateKeyGuide();

                return true;
            }

            return false;
        }

        public void UndoCommand()
        {
            // Each command is undone at most once, because LastCommand is cleared right after.
            LastCommand?.Undo();
            LastCommand = null;
        }
    }
}
