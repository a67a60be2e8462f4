/*
 * Limits which graph tag areas a Seeker may walk on by turning a list of tag names into a bitmask
 * and assigning it to traversableTags. Each name is looked up among the tag names the pathfinding
 * system defines, and its index becomes one bit. An empty array yields a mask of 0, so no tag area
 * is traversable. An unbound array logs an error and the action fails. The node label lists the
 * tags in bold cyan.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using Pathfinding;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Pathfinding")]
	[Description("사용자가 오브젝트로 하여금 원하는 태그 영역에서만 이동하도록 설정합니다." +
		"\n만약 아무런 데이터도 입력하지 않을 시 모든 태그 영역에 대하여 이동 불가능하게 설정됩니다." +
		"\nTraversableTags: 크리처가 이동 가능한 영역 태그 이름들을 입력받습니다. 잘못된 태그명을 입력하거나 element를 생성하고 빈칸으로 둘 시, 에러가 발생하게 됩니다.")]
	public class SetTraversableTags : ActionTask<Seeker> {
        public BBParameter<string[]> TraversableTags;
        private string[] _tagList;
        private int _lengthOfTagList;

        private int _bitOfTraversableTag;

        /// <summary>
        /// Builds a rich-text label. The first name opens the bold and color tags, the last name
        /// closes them, and a single name closes them at once. Example: names a and b give 'a', 'b'
        /// inside the tags, followed by a closing phrase.
        /// </summary>
        protected override string info {
            get {
                string tags = "";
                var valueOfTagsList = TraversableTags.value;

                if (TraversableTags.isNull) {
                    tags = $"{TraversableTags}에 입력되어 있는 태그 영역에서만 이동.";
                }
                else if (valueOfTagsList.Length == 0) {
                    tags = $"element를 생성하지 않으면 어떠한 태그 영역에서도 이동할 수 없습니다.";
                }
                else {
                    for (int i = 0; i < valueOfTagsList.Length; i++) {
                        if (i == 0) {
                            tags += $"<color=cyan><b> '{valueOfTagsList[i]}'";
                            if (valueOfTagsList.Length == 1) {
                                tags += "</b></color>";
                            }
                            continue;
                        }

                        if (i == valueOfTagsList.Length - 1) {
                            tags += $", '{valueOfTagsList[i]}'</b></color>";
                            continue;
                        }
                        tags += $", '{valueOfTagsList[i]}'";
                    }

                    tags += " 영역에서만 이동합니다.";
                }

                return tags;
            }
        }

        protected override void OnExecute() {
            if (CheckError()) {
                EndAction(false);
                return;
            }

            SetEssentialFields();

            SetTraversableTagsByBitMask();
            EndAction(true);
        }

        bool CheckError() {
            if (TraversableTags.isNull) {
                Debug.LogError($"[여행 가능한 태그 지정] 에러 : 태그 배열을 생성하십시오. 오브젝트 : {agent.gameObject.name}, 씬이름 : {agent.gameObject.scene.name}", agent.gameObject);
                return true;
            }
            return false;
        }

        void SetEssentialFields() {
            _tagList = TraversableTags.value;
            _lengthOfTagList = _tagList.Length;
            _bitOfTraversableTag = SetBitOfTraversableTag();
        }

        int SetBitOfTraversableTag() {
            int bitOfTraversableTag = 0;
            // Skips the lookup for an empty array, which leaves the mask at 0.
            if (_lengthOfTagList != 0) {
                bitOfTraversableTag = GetIndexBitOfInputTagsInTagArray();
            }
            return bitOfTraversableTag;
        }

        /// <summary>
        /// Adds one power of two for each name. Example: names found at indices 0 and 3 give 1 + 8
        /// = 9.
        /// </summary>
        int GetIndexBitOfInputTagsInTagArray() {
            int bitOfTraversableTag = 0;
            for (int i = 0; i < _lengthOfTagList; i++) {
                // The defined tag names are fetched again on every pass through the loop.
                int indexOfInputTagInTagArray = System.Array.IndexOf(AstarPath.FindTagNames(), _tagList[i]);
                if (indexOfInputTagInTagArray == -1) {
                    Debug.LogError($"[여행 가능한 태그 지정] 에러 : Tag 이름을 정확하게 입력하십시오. 잘못된 태그 명 : {_tagList[i]} 오브젝트 : {agent.gameObject.name}, 씬이름 : {agent.gameObject.scene.name}", agent.gameObject);
                    EndAction(false);
                }

                bitOfTraversableTag += (int)Mathf.Pow(2, indexOfInputTagInTagArray);
            }
            return bitOfTraversableTag;
        }

        /// <summary>
        /// Writes the mask, which replaces whatever tags the Seeker allowed before.
        /// </summary>
        void SetTraversableTagsByBitMask() {
            agent.traversableTags = 0;
            agent.traversableTags = _bitOfTraversableTag;
        }
    }
}
