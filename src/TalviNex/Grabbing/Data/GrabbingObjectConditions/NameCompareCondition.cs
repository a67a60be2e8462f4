/*
 * Decides a grab rule by comparing one name with a list of texts. By default the name is the
 * grabbed object's, and the grabber's name is used instead when CompareGrabberName is set. The
 * comparison is either exact equality or a substring test, and one matching entry is enough to
 * pass.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Grabbing.Data.GrabbingObjectConditions
{
    [CreateAssetMenu(
        menuName = GrabbingSettings.ASSET_MENU_PATH + GrabbingObjectCondition.ASSET_MENU_ROOT + ASSET_NAME,
        fileName = ASSET_NAME
    )]
    public class NameCompareCondition : GrabbingObjectCondition
    {
        public enum MatchType
        {
            [InspectorName("정확히 일치 할 경우")] Exactly,
            [InspectorName("이름에 포함 된 경우")] Contains,
        }


        private const string ASSET_NAME = "이름 조건 검사";


        [Label("비교 방식"), Tooltip("이름을 비교하는 방식을 지정합니다.")]
        public MatchType MatchCondition;

        [Label("비교할 텍스트들"), Tooltip("비교 방식을 통해 비교할 텍스트들 입니다.")]
        public string[] CompareNames;

        [Label("잡은 이의 이름으로 검사"), Tooltip("잡은 이의 이름으로 대신 검사합니다.")]
        public bool CompareGrabberName;


        public override bool IsSatisfied(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            string nameToCheck;

            if (!CompareGrabberName)
            {
                nameToCheck = grabbableObject.name;
            }
            else
            {
                // A null or destroyed grabber fails the condition instead of throwing, because
                // Unity's bool conversion treats destroyed objects as missing.
                if (!objectGrabber)
                    return false;

                nameToCheck = objectGrabber.name;
            }


            switch (MatchCondition)
            {
                case MatchType.Exactly: return CheckExactly(nameToCheck);
                case MatchType.Contains: return CheckContains(nameToCheck);
                // Enum values outside the two listed cases fail the condition.
                default: return false;
            }
        }


        private bool CheckExactly(string targetName)
        {
            // An empty list matches nothing and returns false. The == comparison is ordinal, so it
            // is case-sensitive.
            foreach (string compareName in CompareNames)
            {
                if (compareName == targetName)
                {
                    return true;
                }
            }


            return false;
        }

        private bool CheckContains(string targetName)
        {
            foreach (string compareName in CompareNames)
            {
                // Ordinal substring test. For example, the entry "Box" matches an object named
                // "WoodBox (1)", but "box" does not.
                if (targetName.Contains(compareName))
                {
                    return true;
                }
            }


            return false;
        }
    }
}
