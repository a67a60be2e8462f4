/*
 * Row-major grid position with a fixed column count. Column 2, row 1 with 4 columns gives index
 * 1*4+2 = 6, and ToTwoDimension(6) gives back column 6 % 4 = 2, row 6 / 4 = 1.
 */
namespace TalviNex
{
	public struct MatrixCoordinate
	{
		readonly int _ColumnSize;
		public int ColumnSize => _ColumnSize;

		public int Column;
		public int Row;

		public MatrixCoordinate(int column, int row, int columnSize)
		{
			_ColumnSize = columnSize;
			Column = column;
			Row = row;
		}
		
		public int ToOneDimension() => Row * ColumnSize + Column;

		public MatrixCoordinate ToTwoDimension(int oneDimensionalIndex)
		{
			// Only this value's ColumnSize is used. A ColumnSize of zero throws on the division.
			return new MatrixCoordinate(oneDimensionalIndex % ColumnSize, oneDimensionalIndex / ColumnSize, ColumnSize);
		}
	}
}
