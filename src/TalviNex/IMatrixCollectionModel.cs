using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public interface IReadOnlyMatrixCollectionModel<TData>
    {
        IEnumerable<MatrixElement<TData>> GetSequentially();
        MatrixElement<TData> FindElement(MatrixCoordinate matrixCoordinate);
    }

    public interface IMatrixCollectionModel<TData>
        : IReadOnlyMatrixCollectionModel<TData>
    {
        /// <summary>
        /// 바인딩된 MatrixCoordinate에 값을 대입합니다. 만약 이미 다른 값이 있을 경우, 빈 매트릭스 좌표에 삽입을 시도합니다.
        /// </summary>
        int Add(MatrixCoordinate matrixCoordinate, TData itemInfo);

        /// <summary>
        /// 바인딩된 MatrixCoordinate의 값을 amount만큼 제거합니다. 만약 모두 제거되었을 경우, null으로 밀어버립니다.
        /// </summary>
        int Remove(MatrixCoordinate matrixCoordinate, int amount);

        /// <summary>
        /// 그 값들을 교환합니다.
        /// </summary>
        bool Exchange(MatrixCoordinate from, MatrixCoordinate to);
    }
}
