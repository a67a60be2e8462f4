/*
 * Base for cursor commands that act on one cell. It stores the cursor, space and cell given at
 * construction, and its Execute reports success so GridCursor records only commands that worked.
 */
using UnityEngine;


namespace TalviNex.GridBuildingSystem
{
    public abstract class GridCursorOperationCommand : IGridCursorOperationCommand
    {
        protected GridCursor _gridCursor;
        protected GridSpace _gridSpace;
        /// <summary>
        /// The cell is fixed when the command is created, so Undo uses the cell where the command
        /// ran, not where the cursor is now.
        /// </summary>
        protected Vector2Int _position;

        protected GridCursorOperationCommand(GridCursor gridCursor, GridSpace gridSpace, Vector2Int position)
        {
            _gridCursor = gridCursor;
            _gridSpace = gridSpace;
            _position = position;
        }

        public abstract bool Execute();
        public abstract void Undo();
    }
}
