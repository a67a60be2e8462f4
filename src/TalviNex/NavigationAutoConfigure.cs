using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// 메뉴 구성이 런타임 도중 변화할 때
    /// 클릭 위치 의존성 문제를 해결하기 위한 목적으로 만들어졌습니다.
    /// 가장 직관적인 해결방법으로 유니티의 Navigation 기능을 선택하였습니다.
    /// </summary>
    public abstract class NavigationAutoConfigure : MonoBehaviour
    {
        /// <summary>
        /// 자식들에 대한 옵션입니다.
        /// Self - 모든 Selectable이 같은 계층 구조일 때
        /// Children - 자식에 Selectable이 각각 1개 이하의 자식에 있을 때
        /// AllChildren - 자식에 Selectable이 모든 자식에서 존재할 수 있을 때
        /// </summary>
        private enum ChildOption
        {
            Self,
            Children,
            AllChildren
        }
        /// <summary>
        /// 그리드 알고리즘을 계산할 때 범위 내외의 인덱스를 처리 방법을 결정하는 Enum이다.
        /// Wrap - 정해진 방향의 인덱스 범위 내에서 순환한다.
        /// Clamp - 범위를 벗어난 인덱스를 범위 내의 가장 가깝고 가능한 인덱스로 이동한다.(벽에 부딪힘)
        /// </summary>
        public enum WrapOption
        {
            Wrap,
            Clamp
        }
        /// <summary>
        /// 방향을 숫자로 표현한 Enum 이다. 
        /// 더하기를 통해 계산하는 방식은 중요하기 때문에 가독성을 높이기 위해 Enum으로 구현한다.
        /// </summary>
        public enum VerticalDirection
        {
            None = 0,
            Up = -1,
            Down = +1,
        }
        /// <summary>
        /// 방향을 숫자로 표현한 Enum 이다. 
        /// 더하기를 통해 계산하는 방식은 중요하기 때문에 가독성을 높이기 위해 Enum으로 구현한다.
        /// </summary>
        public enum HorizontalDirection
        {
            None = 0,
            Left = -1,
            Right = +1,
        }
        /// <summary>
        /// 그리드 수열(열 우선) 상의 좌표를 나타내는 구조체이다. 현재 좌표 정보를 담고 있으며 
        /// 현재 좌표에서 이동방향 + 그리드 전체크기에 대한 정보를 합산하여 위치를 이동시킨다.
        /// </summary>
        protected struct GridCoordinate
        {
            private int _column;
            private int _row;
            private int _columnCount;
            public int Column => _column;
            public int Row => _row;
            public int ColumnCount => _columnCount;

            public GridCoordinate(int column, int row, int columnCount)
            {
                _columnCount = columnCount;
                _column = column;
                _row = row;
            }

            /// <summary>
            /// Splits a flat index row by row: index 7 with columnCount 3 gives column 1, row 2.
            /// columnCount must be nonzero or the division throws.
            /// </summary>
            public GridCoordinate(int index, int columnCount)
            {
                _columnCount = columnCount;
                _column = index % columnCount;
                _row = index / columnCount;
            }

            /// <summary>
            /// Inverse of the index constructor with no bounds check, so a coordinate off the grid
            /// maps to an index outside 0..totalCount-1.
            /// </summary>
            public int ToOneDimension()
            {
                return _row * _columnCount + _column;
            }

            /// <summary>
            /// Equality and the hash use only column and row, so coordinates with different column
            /// counts still compare equal.
            /// </summary>
            public bool Equals(GridCoordinate other) =>
                _column == other._column && _row == other._row;

            public override bool Equals(object obj) =>
                obj is GridCoordinate && Equals((GridCoordinate) obj);

            public override int GetHashCode() =>
                (_column*397) ^ _row;

            public static bool operator ==(GridCoordinate left, GridCoordinate right) => 
                left.Equals(right);

            public static bool operator !=(GridCoordinate left, GridCoordinate right) =>
                !left.Equals(right);
        }
        /// <summary>
        /// 2개 직교 방향에 대한 정보를 모아둔 구조체 이다.
        /// 이동에 사용된다. 내부에는 참조 타입이 없으므로 이동의 Enum 필드를 하나만 생성하여 static 생성자 패턴을 구현하진 않았다.
        /// </summary>
        protected struct GridDirection
        {
            /// <summary>
            /// Each property builds a new value per call. Enum members are cast to int and added to
            /// column and row, so Left and Up subtract one and Right and Down add one.
            /// </summary>
            public static GridDirection up => new GridDirection(HorizontalDirection.None, VerticalDirection.Up);
            
            public static GridDirection down => new GridDirection(HorizontalDirection.None, VerticalDirection.Down);
            
            public static GridDirection left => new GridDirection(HorizontalDirection.Left, VerticalDirection.None);
            
            public static GridDirection right => new GridDirection(HorizontalDirection.Right, VerticalDirection.None);

            public HorizontalDirection Horizontal { get; }

            public VerticalDirection Vertical { get; }

            public GridDirection(HorizontalDirection horizontal, VerticalDirection vertical)
            {
                Horizontal = horizontal;
                Vertical = vertical;
            }

            public bool Equals(GridDirection other) => 
                (Horizontal, Vertical) == (other.Horizontal, other.Vertical);

            public override bool Equals(object obj) =>
                obj is GridDirection && Equals((GridDirection) obj);

            public override int GetHashCode() => 
                ((int) Horizontal*397) ^ (int) Vertical;

            public static bool operator ==(GridDirection left, GridDirection right) =>
                left.Equals(right);

            public static bool operator !=(GridDirection left, GridDirection right) =>
                !left.Equals(right);
        }

        [SerializeField] private ChildOption _childOption;

        public abstract Selectable FirstSelection { get; }
        public abstract int ColumnCount { get; }
        public abstract void AutoConfigure();

        protected virtual bool IsValidSelectable(Selectable selectable)
        {
            // The implicit bool rejects destroyed or missing components. activeSelf reads only
            // this object's own flag, so a Selectable under an inactive parent still passes here.
            return selectable && selectable.gameObject.activeSelf && selectable.enabled && selectable.interactable;
        }

        protected virtual bool IsValidCanvasGroupSelectable(Transform childTransform)
        {
            // With no CanvasGroup found the child counts as valid; otherwise the group found must
            // be active, enabled and interactable.
            if (!childTransform.TryGetComponentInParent(out CanvasGroup childCanvasGroup))
            {
                return true;
            }

            return childCanvasGroup.gameObject.activeSelf && childCanvasGroup.enabled &&
                   childCanvasGroup.interactable;
        }

        /// <summary>
        /// Only direct children of pivot are visited, and the result follows their sibling order,
        /// which becomes the grid's index order.
        /// </summary>
        protected List<Selectable> CollectAllValidSelectable(Transform pivot)
        {
            var result = new List<Selectable>();
            switch (_childOption)
            {
                case ChildOption.Self:
                {
                    for (int i = 0; i < pivot.childCount; i++)
                    {
                        // Self only takes a Selectable sitting on each direct child itself,
                        // nothing deeper.
                        var selectable = pivot.GetChild(i)?.GetComponent<Selectable>();
                        if (IsValidSelectable(selectable))
                        {
                            result.Add(selectable);
                        }
                    }

                    break;
                }
                case ChildOption.Children:
                {
                    for (int i = 0; i < pivot.childCount; i++)
                    {
                        var child = pivot.GetChild(i);
                        // A child whose CanvasGroup blocks interaction is skipped with everything
                        // under it, and each found Selectable is checked again against its own
                        // CanvasGroup lookup.
                        if (IsValidCanvasGroupSelectable(child))
                        {
                            // Unity's GetComponentsInChildren includes the child itself and skips
                            // inactive objects by default.
                            var selectables = child?.GetComponentsInChildren<Selectable>();
                            if (selectables != null)
                            {
                                result.AddRange(selectables.Where(selectable => IsValidSelectable(selectable) &&
                                                                                IsValidCanvasGroupSelectable(
                                                                                    selectable.transform)));
                            }
                        }
                    }

                    break;
                }
                case ChildOption.AllChildren:
                {
                    for (int i = 0; i < pivot.childCount; i++)
                    {
                        var child = pivot.GetChild(i);
                        if (IsValidCanvasGroupSelectable(child))
                        {
                            var selectables = child?.GetComponentsInAllChildren<Selectable>();
                            if (selectables != null)
                            {
                                result.AddRange(selectables.Where(selectable => IsValidSelectable(selectable) &&
                                                                                IsValidCanvasGroupSelectable(
                                                                                    selectable.transform)));
                            }
                        }
                    }

                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 입력 매개변수로부터 이동한 방향의 인덱스를 반환한다.
        /// </summary>
        /// <param name="index">원점의 인덱스</param>
        /// <param name="columnCount">목표 그리드의 총 열의 개수</param>
        /// <param name="totalCount">목표 그리드의 총 인덱스 개수</param>
        /// <param name="direction">참조 방향</param>
        /// <param name="wrapMode">참조 방향의 경계를 벗어날 때, 일어날 연산</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        protected int GetIndexOfDirection(int index, int columnCount, int totalCount, GridDirection direction,
            WrapOption wrapMode)
        {
            return GetCoordinateOfDirection(index, columnCount, totalCount, direction, wrapMode).ToOneDimension();
        }

        /// <summary>
        /// 인덱스는 0부터 시작하는 것을 가정합니다.
        /// 참조 방향으로 이동했을 때, 목표 그리드에서의 좌표를 반환한다. 목표 그리드의 인덱스가 꽉 차있지 않을 수 있음을 가정하였습니다.
        /// </summary>
        /// <param name="index">원점의 인덱스</param>
        /// <param name="columnCount">목표 그리드의 총 열의 개수</param>
        /// <param name="totalCount">목표 그리드의 총 인덱스 개수</param>
        /// <param name="direction">참조 방향</param>
        /// <param name="wrapMode">참조 방향의 경계를 벗어날 때, 일어날 연산</param>
        /// <returns></returns>
        protected GridCoordinate GetCoordinateOfDirection(int index, int columnCount, int totalCount,
            GridDirection direction, WrapOption wrapMode)
        {
            // totalCount must be positive and index must lie inside the grid; both cases throw
            // otherwise.
            if (totalCount == 0)
            {
                throw new ArgumentOutOfRangeException("그리드의 총 갯수가 0이면 그리드 계산이 불가능합니다.");
            }

            if (IsIndexOutOfGrid(index, columnCount, totalCount))
            {
                throw new ArgumentOutOfRangeException("그리드를 벗어난 인덱스는 허용하지 않습니다.");
            }

            // With one cell every direction stays in place.
            if (totalCount == 1)
            {
                return new GridCoordinate(index, columnCount);
            }

            // Row count including a partial last row: 7 items in 3 columns gives 3 rows.
            int rowCount = (int) Mathf.Ceil((float) totalCount / columnCount);
            // Raw neighbour, possibly off the grid; the branches below bring it back.
            var distance = GetCoordinateOfDirection(index, columnCount, direction);
            int x = distance.Column;
            int y = distance.Row;


            // True only when totalCount < columnCount, one partial row. A single full row goes to
            // the next branch instead.
            if (IsSingleLine(columnCount, totalCount))
            {
                var coordinate = new GridCoordinate(index, columnCount);
                y = coordinate.Row; //지원할 range 오버가 명확하지 않기 때문에 y축 이동은 wrap option 을 지원하지 않는다.
                // Horizontal moves clamp or wrap over the filled cells only: with 2 items and 3
                // columns, Wrap right from index 1 gives x = 2 mod 2 = 0.
                int lastLineCount = GetLastLineColumnCount(columnCount, totalCount);
                if (wrapMode == WrapOption.Clamp)
                {
                    x = Mathf.Clamp(x, 0, lastLineCount - 1);
                }
                else if (wrapMode == WrapOption.Wrap)
                {
                    x = Modular(x, lastLineCount); //cs는 모듈러 연산에 대해 명확하게 구현되어 있지 않아 우회 함수 필요
                }
            }
            else if (!IsLastLineInsufficient(columnCount, totalCount))
            {
                x = wrapMode == WrapOption.Clamp ? Mathf.Clamp(x, 0, columnCount - 1) : Modular(x, columnCount);
                y = wrapMode == WrapOption.Clamp ? Mathf.Clamp(y, 0, rowCount - 1) : Modular(y, rowCount);
            }
            else if (IsIndexOutOfGrid(distance, totalCount))
            {
                if (wrapMode == WrapOption.Clamp)
                {
                    // Clamp keeps the current cell instead of moving.
                    var coordinate = new GridCoordinate(index, columnCount);
                    x = coordinate.Column;
                    y = coordinate.Row;
                }
                else if (direction == GridDirection.up)
                {
                    if (wrapMode == WrapOption.Wrap)
                    {
                        // Wrap up jumps to the lowest filled cell of the column: with 7 items in 3
                        // columns, up from (2,0) lands on (2,1) because (2,2) is empty.
                        var last = GetLastIndexOfRow(x, columnCount, totalCount);
                        x = last.Column;
                        y = last.Row;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(
                            "알고리즘이 WrapOption Enum 값을 모두 커버하지 않습니다. 코드를 확인해주세요.");
                    }
                }
                else if (direction == GridDirection.down)
                {
                    if (wrapMode == WrapOption.Wrap)
                    {
                        // Wrap down returns to the top row of the same column.
                        y = 0;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(
                            "알고리즘이 WrapOption Enum 값을 모두 커버하지 않습니다. 코드를 확인해주세요.");
                    }
                }
                else if (direction == GridDirection.left)
                {
                    if (wrapMode == WrapOption.Wrap)
                    {
                        // Wrap left goes to the last filled cell of the row; on the partial row
                        // that is column totalCount % columnCount - 1.
                        var last = GetLastIndexOfColumn(y, columnCount, totalCount);
                        x = last.Column;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(
                            "알고리즘이 WrapOption Enum 값을 모두 커버하지 않습니다. 코드를 확인해주세요.");
                    }
                }
                else if (direction == GridDirection.right)
                {
                    if (wrapMode == WrapOption.Wrap)
                    {
                        // Wrap right returns to column 0 of the same row.
                        x = GetFirstIndexOfColumn(y, columnCount, totalCount).Column;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(
                            "알고리즘이 WrapOption Enum 값을 모두 커버하지 않습니다. 코드를 확인해주세요.");
                    }
                }
            }

            return new GridCoordinate(x, y, columnCount);
        }

        /// <summary>
        /// 현재좌표에서의 이동 방향에 대한 좌표를 반환한다. 
        /// 현재 열의 값에 이동방향(-1,0,1)을 더한 값을 result.column 로, 현재 행의 값에 이동방향(-1,0,1)을 더한 값을 result.row 로 반환합니다.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="columnCount"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private GridCoordinate GetCoordinateOfDirection(int index, int columnCount, GridDirection direction)
        {
            // No bounds check here: from index 0 moving up gives row -1.
            int column = index % columnCount;
            int row = index / columnCount;
            int plusColumn = (column + (int) direction.Horizontal);
            int plusRow = (row + (int) direction.Vertical);
            return new GridCoordinate(plusColumn, plusRow, columnCount);
        }

        /// <summary>
        /// 주어진 인덱스 값이 그리드에 나와있는 지 체크합니다.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="columnCount"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        protected bool IsIndexOutOfGrid(int index, int columnCount, int totalCount)
        {
            int column = index % columnCount;
            int row = index / columnCount;
            return IsIndexOutOfGrid(column, row, columnCount, totalCount);
        }

        protected bool IsIndexOutOfGrid(GridCoordinate coordinate, int totalCount)
        {
            return IsIndexOutOfGrid(coordinate.Column, coordinate.Row, coordinate.ColumnCount, totalCount);
        }

        /// <summary>
        /// A partial last row accepts only columns below totalCount % columnCount: with 7 items in
        /// 3 columns, row 2 allows column 0 only. Other rows accept columns 0..columnCount-1 and
        /// rows 0..maxRow.
        /// </summary>
        protected bool IsIndexOutOfGrid(int column, int row, int columnCount, int totalCount)
        {
            int maxRow = totalCount / columnCount;
            int maxColumn = totalCount % columnCount;
            if (row != maxRow || maxColumn == 0) //마지막줄이 없거나 마지막 줄이 꽉차있을 경우
            {
                return column < 0 || column > columnCount - 1 || row < 0 || row > maxRow;
            }
            else //마지막 줄이 부족한 경우(2줄 이상)
            {
                return column < 0 || column > maxColumn - 1;
            }
        }

        protected bool IsSingleLine(int columnCount, int totalCount)
        {
            // True only while the items do not fill one row.
            return totalCount / columnCount == 0;
        }

        protected bool IsLastLineInsufficient(int columnCount, int totalCount)
        {
            // Also true for a single partial row.
            return totalCount % columnCount != 0; //1줄이라서 마지막 줄도 부족
        }

        protected int GetLastLineColumnCount(int columnCount, int totalCount)
        {
            // Returns 0, not columnCount, when the last row is full.
            return totalCount % columnCount;
        }

        protected bool IsOnLastLine(int index, int columnCount, int totalCount)
        {
            // Row totalCount / columnCount is the partial row; when the grid is full it is one
            // past the last row.
            int maxRow = totalCount / columnCount;
            int row = index / columnCount;
            return row == maxRow;
        }

        protected GridCoordinate GetLastIndexOfRow(int columnIndex, int columnCount, int totalCount)
        {
            // Starts at the bottom row and steps up one row when that cell is empty: column 2 with
            // 7 items in 3 columns gives index 8, off the grid, so row 1.
            int nextRowCount = Mathf.CeilToInt((float) totalCount / columnCount);
            columnIndex = Mathf.Clamp(columnIndex, 0, columnCount - 1);
            int lastIndex = columnIndex + columnCount * (nextRowCount - 1);
            if (!IsIndexOutOfGrid(lastIndex, columnCount, totalCount)) //안벗어난 경우
            {
                return new GridCoordinate(lastIndex, columnCount);
            }
            else
            {
                int column = lastIndex % columnCount;
                int row = (lastIndex / columnCount) - 1;
                return new GridCoordinate(column, row, columnCount);
            }
        }

        protected GridCoordinate GetFirstIndexOfColumn(int rowIndex, int columnCount, int totalCount)
        {
            return (new GridCoordinate(0, rowIndex, columnCount));
        }

        protected GridCoordinate GetLastIndexOfColumn(int rowIndex, int columnCount, int totalCount)
        {
            // On the partial row the last cell is firstIndex + remainder - 1, otherwise firstIndex
            // + columnCount - 1.
            int firstIndex = rowIndex * columnCount;
            if (!IsOnLastLine(firstIndex, columnCount, totalCount))
            {
                return new GridCoordinate(firstIndex + (columnCount - 1), columnCount);
            }
            else
            {
                return new GridCoordinate(firstIndex + GetLastLineColumnCount(columnCount, totalCount) - 1,
                    columnCount);
            }
        }

        protected void SetNavigation(Selectable center, Selectable next, GridDirection direction)
        {
            // Navigation is a struct, so the copy is edited and assigned back or the change is
            // lost. Explicit mode replaces any automatic navigation; only the slots matching the
            // direction are written and the others keep their targets.
            var navigation = center.navigation;
            navigation.mode = Navigation.Mode.Explicit;
            if (direction.Vertical == VerticalDirection.Up)
            {
                navigation.selectOnUp = next;
            }
            else if (direction.Vertical == VerticalDirection.Down)
            {
                navigation.selectOnDown = next;
            }

            if (direction.Horizontal == HorizontalDirection.Right)
            {
                navigation.selectOnRight = next;
            }
            else if (direction.Horizontal == HorizontalDirection.Left)
            {
                navigation.selectOnLeft = next;
            }

            center.navigation = navigation;
        }

        /// <summary>
        /// cs는 수학적으로 정확한 모듈러 연산을 제공하지 않음
        /// cs에서 모듈러 연산은 음수일 경우, 그 값을 그대로 유지함
        /// 이 함수는 이를 보정하여
        /// 모듈러 연산의 수학적 원리대로 반환되도록 구현
        /// columnCount가 2이고 value가 -1일 때 결과 값이 1이 될 수 있도록(columnCount가 3이고 value가 -1일 때, 2로 대입한다 생각)
        /// -5 % 2 = 1 을 기대하기 때문
        /// </summary>
        /// <param name="value"></param>
        /// <param name="modular"></param>
        /// <returns></returns>
        protected int Modular(int value, int modular)
        {
            // C# % keeps the sign of value; adding modular once maps -1 with 3 to 2. A modular of
            // 0 throws DivideByZeroException.
            int result = value % modular;
            return result >= 0 ? result : result + modular;
        }
    }
}
