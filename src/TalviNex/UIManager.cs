/*
 * Static registry that maps ids to RootUI instances, filled and emptied by each RootUI's Awake and
 * OnDestroy. After the first scene loads it hooks the session saver, so the root registered as
 * DefaultUI opens its SaveProgress screen before a save and closes its current screen after.
 * Queries such as IsAnyUIOpened report results as root/ui address strings, which ParseUIAddress
 * splits back apart.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex
{
    public static class UIManager
    {
        private static Dictionary<string, RootUI> _rootUIDictionary;

        //UI매니저 내에 런타임 초기화 함수가 둘 있는 이유 : 에디터 모드에서 정적 변수들이 도메인 리로드동안 저장되서 시작하기 때문에 null 참조 문제가 발생함. => 에디터 모드에서는 도메인리로드 옵션 자체를 끄고 테스트 중이라 문제가 발생안했던 것.
        //이 한줄은 삭제시 에디터모드에서 UIManager에 null참조 문제 발생 -> 테스트 중에는 문제 발생 안함. -> 테스트 종료시 또는 프리팹을 만들고 나서 null참조 문제 발생.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize() => _rootUIDictionary = new Dictionary<string, RootUI>();

        private const string _defaultUIID = "DefaultUI";

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void InitializeOnLoad()
        {
            CurrentGameSessionSaver.OnBeforeSaveSession += OpenSaveProgress;
            CurrentGameSessionSaver.OnAfterSaveSession += CloseDefaultUI;
        }

        private static void OpenSaveProgress()
        {
            if (GetRootUI(_defaultUIID) != null)
            {
                GetRootUI(_defaultUIID).Open("SaveProgress");
            }
        }

        /// <summary>
        /// Closes whatever the DefaultUI root currently tracks as opened, which is not necessarily
        /// SaveProgress.
        /// </summary>
        public static void CloseDefaultUI()
        {
            if (GetRootUI(_defaultUIID) != null)
            {
                GetRootUI(_defaultUIID).Close();
            }
        }

        /// <summary>
        /// A second RootUI with an id already registered makes Add throw.
        /// </summary>
        public static void Register(string id, RootUI rootUI)
        {
            _rootUIDictionary.Add(id, rootUI);
        }

        public static void Unregister(string id)
        {
            _rootUIDictionary.Remove(id);
        }

        public static RootUI GetRootUI(string id)
        {
            return GetRootUI(id, true);
        }

        public static RootUI GetRootUI(string id, bool printDebugLog)
        {
            if (_rootUIDictionary.TryGetValue(id, out var rootUI))
            {
                return rootUI;
            }

            if (printDebugLog)
            {
                Debug.LogWarning($"[UI] '{id}'를 가진 RootUI가 없습니다!");
            }

            return null;
        }

        /// <summary>
        /// The root must exist, because the result of GetRootUI is used without a null check. With
        /// no screen open the path ends in a slash, such as DefaultUI/, and false is returned.
        /// </summary>
        public static bool IsUIOpened(string rootUIID, out string uiPath)
        {
            string uiID = GetRootUI(rootUIID).GetOpenedUI();
            uiPath = $"{rootUIID}/{uiID}";
            return string.IsNullOrEmpty(uiID) == false;
        }

        public static bool IsAnyUIOpened(out string uiPath)
        {
            // Roots are checked in dictionary enumeration order, and the first opened screen found
            // wins.
            foreach (RootUI rootUI in _rootUIDictionary.Values)
            {
                //HUD의 경우 2개의 UI를 관리함, 퀘스트 다이얼로그는 취소 불가능하게 해서 임시로 추가
                var id = string.Empty;
                // Only the Quest and ConsolidateInfoHUB screens count for HUD; id stays empty
                // there, so other HUD screens never report as opened.
                if (rootUI.ID == "HUD")
                {
                    if (rootUI.CheckIfUIIsOpened("Quest"))
                    {
                        uiPath = $"{rootUI.ID}/Quest";
                        return true;
                    }

                    if (rootUI.CheckIfUIIsOpened("ConsolidateInfoHUB"))
                    {
                        uiPath = $"{rootUI.ID}/ConsolidateInfoHUB";
                        return true;
                    }
                }
                else
                {
                    id = rootUI.GetOpenedUI();
                }
                if (string.IsNullOrEmpty(id) == false)
                {
                    uiPath = $"{rootUI.ID}/{id}";
                    return true;
                }
            }

            uiPath = string.Empty;
            return false;
        }

        /// <summary>
        /// HUD/Quest gives the HUD root and Quest. Further segments are ignored, and an address
        /// without a slash throws on splited[1].
        /// </summary>
        public static (RootUI rootUI, string uiID) ParseUIAddress(string address)
        {
            string[] splited = address.Split('/');
            return (GetRootUI(splited[0]), splited[1]);
        }
    }
}
