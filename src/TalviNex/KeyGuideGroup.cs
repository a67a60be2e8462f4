using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    public class KeyGuideGroup : MonoBehaviour
    {
        /// <summary>
        /// Used as a stack: the last element is the topmost group, and only that one stays active.
        /// </summary>
        private static readonly List<KeyGuideGroup> _guideGroupStack = new();

        /// <summary>
        /// Runs after the first scene loads, then clears the stack again before every later load
        /// through GameLoader.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        public static void AddInitializeOnBeforeLoadAction()
        {
            ClearKeyGuideGroupStack();
            GameLoader.OnBeforeSceneLoading += ClearKeyGuideGroupStack;
        }

        /// <summary>
        /// 씬 전환 시 KeyGuideGroup 스택을 초기화합니다.
        /// 이전 씬에서 남아있던 스택 데이터가 새 씬에 영향을 주지 않도록 합니다.
        /// 씬 전환 전(BeforeSceneLoad) 시점에 호출되어 정리 후 새 씬이 로드됩니다.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        public static void ClearKeyGuideGroupStack()
        {
            // Also runs at SubsystemRegistration, so the static list is emptied when play starts
            // even with domain reload disabled.
            _guideGroupStack.Clear();
        }

        /// <summary>
        /// Destroyed groups are dropped from the stack, but the next group is not activated here.
        /// </summary>
        private void OnDestroy()
        {
            if (_guideGroupStack.Contains(this))
            {
                _guideGroupStack.Remove(this);
            }
        }

        /// <summary>
        /// 이 KeyGuideGroup을 표시합니다. 스택에 추가하고 최상위 그룹을 활성화합니다.
        /// </summary>
        public void Show()
        {
            // Showing a group that is already on the stack moves it to the top instead of adding a
            // duplicate.
            void Push(KeyGuideGroup obj)
            {
                // 스택에 추가 (중복 방지 및 순서 변경)
                if (!_guideGroupStack.Contains(obj))
                {
                    _guideGroupStack.Add(obj);
                }
                else
                {
                    _guideGroupStack.Remove(obj);
                    _guideGroupStack.Add(obj);
                }

                ActivateLastKeyGuideGroup();
            }

            Push(this);
        }

        /// <summary>
        /// 이 KeyGuideGroup을 숨기고 스택에서 제거합니다.
        /// </summary>
        public void Hide()
        {
            // Everything is deactivated first, so hiding a group that is not on the stack still
            // reveals the top one again.
            void Pop(KeyGuideGroup obj)
            {
                // 스탭에 존재하는 모든 가이드 그룹 일단 비활성화
                foreach (var guideGroup in _guideGroupStack)
                {
                    if (guideGroup != null && guideGroup.gameObject != null)
                    {
                        guideGroup.gameObject.SetActive(false);
                    }
                }

                if (_guideGroupStack.Contains(obj))
                {
                    _guideGroupStack.Remove(obj);
                }

                // 스탭에 남아있는 최상단의 가이드 그룹 활성화
                if (_guideGroupStack.Count > 0)
                {
                    // Last() may be a destroyed object; unlike the loop above, this line has no
                    // null check.
                    _guideGroupStack.Last().gameObject.SetActive(true);
                }
            }

            Pop(this);
        }

        private static void ActivateLastKeyGuideGroup()
        {
            // 스탭에 존재하는 모든 가이드 그룹 일단 비활성화
            foreach (var guideGroup in _guideGroupStack)
            {
                if (guideGroup != null && guideGroup.gameObject != null)
                {
                    guideGroup.gameObject.SetActive(false);
                }
            }

            // 스탭에 남아있는 최상단의 가이드 그룹 활성화
            if (_guideGroupStack.Count > 0)
            {
                _guideGroupStack.Last().gameObject.SetActive(true);
            }
        }
    }
}
