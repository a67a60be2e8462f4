/*
 * Plain data for the save-load UI: a close callback for the panel, and one record per save slot
 * filled from that file's metadata.
 */
using System;
using TalviNex.Time;

namespace TalviNex
{
    // 세이브파일 로드 ui의 데이터
    public struct SaveFileLoadUIData : IUIData
    {
        public Action CloseCallback;
    }

    // 세이브파일슬롯의 초기화 데이터
    public struct SaveSlotData
    {
        public string SaveFilePath;
        [Obsolete("추후에 세이브 유형을 구분해야 하는 경우가 있다면 사용하세요.")]
        public string SaveType;
        public GameDateTime InGameTime;
        public CurrentTopPriorityQuestData QuestData;
        public DateTime SystemTime;

        public string Version;
        /// <summary>
        /// Set when metadata is missing or its version is unusable; the other metadata fields then
        /// keep their defaults.
        /// </summary>
        public bool IsMetadataUnavailable;
    }
}
