/*
 * Pairs a grid cell's row-major index with its data and an emptiness flag set by whoever builds
 * it.
 */
namespace TalviNex
{
	public struct MatrixElement<T>
	{
		public MatrixElement(int oneDimensionalIndex, T data, bool isEmpty)
		{
			OneDimensionalIndex = oneDimensionalIndex;
			Data = data;
			IsEmpty = isEmpty;
		}

		public int OneDimensionalIndex { get; }
		public T Data { get; }
		public bool IsEmpty { get; }
	}
}
