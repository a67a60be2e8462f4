namespace TalviNex
{
    /// <summary>
    /// 전역변수를 편하게 다루기 위한 유틸리티 함수를 제공합니다.
    /// </summary>
    public static class GlobalVariableUtility
    {
        /// <summary>
        /// 전역변수의 ID를 <see cref="GlobalVariableMetadata"/>가 저장된
        /// 배열에서의 인덱스로 변환해줍니다.
        /// </summary>
        public static int IdToIndex(int id)
        {
            // Ids are 1-based; id 0 maps to index -1 and CanUse rejects it.
            return id - 1;
        }

        /// <summary>
        /// 전역변수의 <see cref="GlobalVariableMetadata"/>가 저장된
        /// 배열에서의 인덱스를 ID로 변환해줍니다.
        /// </summary>
        public static int IndexToId(int index)
        {
            return index + 1;
        }

        public static string GetVariableIdString(int id)
        {
            // Pads to four digits inside Unity rich-text color tags, so id 7 shows as $0007 in
            // magenta.
            return $"<<color=magenta>${id:0000}</color>>";
        }
    }
}
