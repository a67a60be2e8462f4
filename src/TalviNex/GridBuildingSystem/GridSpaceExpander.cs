/*
 * Limits how far the painted region tilemaps reach to the right, left and bottom. Each side has a
 * list of sizes, indexed by an integer level read through that side's ID. GridSpace calls
 * SetExpandableCellBounds for each region tilemap, then calls SetGridSpaceBorder with the combined
 * sub-cell bounds to place five border transforms.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class GridSpaceExpander : MonoBehaviour
    {
        [SerializeField, BoxGroup("Border")] private Transform _rightUpCornerTransform;
        [SerializeField, BoxGroup("Border")] private Transform _rightDownCornerTransform;
        [SerializeField, BoxGroup("Border")] private Transform _leftUpCornerTransform;
        [SerializeField, BoxGroup("Border")] private Transform _leftDownCornerTransform;
        [SerializeField, BoxGroup("Border")] private Transform _downEdgeTransform;

        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int), BoxGroup("우측 확장 정보")] private int _rightExpandLevelID;
        [SerializeField, BoxGroup("우측 확장 정보")] private List<int> _rightExpandCellValues;

        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int), BoxGroup("좌측 확장 정보")] private int _leftExpandLevelID;
        [SerializeField, BoxGroup("좌측 확장 정보")] private List<int> _leftExpandCellValues;

        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int), BoxGroup("하단 확장 정보")] private int _bottomExpandLevelID;
        [SerializeField, BoxGroup("하단 확장 정보")] private List<int> _bottomExpandCellValues;
        
        
        public BoundsInt SetExpandableCellBounds(BoundsInt cellBounds)
        {
            cellBounds.xMax = ClampCellBounds(_rightExpandLevelID, _rightExpandCellValues, cellBounds.xMax);
            cellBounds.xMin = ClampCellBounds(_leftExpandLevelID, _leftExpandCellValues, cellBounds.xMin);

            // The bottom limit applies to the height, not to a coordinate, and the yMin setter
            // keeps yMax, so only the bottom edge moves. For yMin -4, yMax 4 (height 8) and limit
            // 5, yMin becomes -4 + 2 = -2.
            var yMax = ClampCellBounds(_bottomExpandLevelID, _bottomExpandCellValues, cellBounds.size.y);
            if (yMax < cellBounds.size.y)
            {
                cellBounds.yMin += cellBounds.size.y - yMax - 1;
            }

            return cellBounds;
        }

        /// <summary>
        /// Any level is clamped into the list: level 5 with three entries uses index 2, and a
        /// negative level uses 0. Each list needs at least one entry, because indexing an empty
        /// list throws.
        /// </summary>
        private int GetExpandLevel(int expandLevelID, int expandInfoListCount)
        {
            return Mathf.Clamp(expandLevelID.Get<int>(), 0, expandInfoListCount - 1);
        }	

        /// <summary>
        /// 확장 가능한 크기보다 커진 타일맵의 범위를 제한합니다.
        /// 예) 최대 확장 가능 크기가 5일 때, 타일맵의 실제 크기가 7이면 이를 5로 재설정
        /// </summary>
        /// <param name="cellBoundValue">원본 타일맵에서 확장 가능한 값</param>
        private int ClampCellBounds(int expandLevelID, IReadOnlyList<int> expandCellValues, int cellBoundValue)
        {
            var expandLevel = GetExpandLevel(expandLevelID, expandCellValues.Count);
            var maxSize = expandCellValues[expandLevel];
            
            // The result never reaches past the painted bound and never crosses zero. Bound 7
            // gives 5 with size 5 and 7 with size 9; bound -7 gives -5 with size 5 and -7 with
            // size 9.
            if (cellBoundValue >= 0)
            {
                return Mathf.Clamp(maxSize, 0, cellBoundValue);
            }
            else
            {
                return Mathf.Clamp(-maxSize, cellBoundValue, 0);
            }
        }
        
        public void SetGridSpaceBorder(RectInt bounds)
        {
            // Bounds are in sub-cells, so halving them gives this object's local units, and the
            // lower markers sit at yMin + 2. Bounds min (-6,-4) max (8,6) put the upper corners at
            // (4,3) and (-3,3), the lower corners at (4,-1) and (-3,-1), and the bottom edge at
            // (1,-1).
            _rightUpCornerTransform.position = transform.TransformPoint((Vector2)bounds.max / 2);
            _rightDownCornerTransform.position = transform.TransformPoint((Vector2)new Vector3(bounds.xMax, bounds.yMin + 2) / 2);
            _leftUpCornerTransform.position = transform.TransformPoint((Vector2)new Vector3(bounds.xMin, bounds.yMax) / 2);
            _leftDownCornerTransform.position = transform.TransformPoint((Vector2)new Vector3(bounds.xMin, bounds.yMin + 2) / 2);
            _downEdgeTransform.position = transform.TransformPoint((Vector2)new Vector3(bounds.xMin + bounds.xMax, bounds.yMin + 2) / 2);
        }
    }
}
