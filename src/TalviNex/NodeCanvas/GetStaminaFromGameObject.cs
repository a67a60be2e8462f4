/*
 * Finds a MainStamina component belonging to the hierarchy that owns the Target GameObject and
 * stores it in SaveAs, or stores null when none is found. The task ends the same way in both
 * cases.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// 입력한 플레이어캐릭터의 <see cref="MainStamina"/>상태변수를 가져옵니다.
    /// <remarks>
    /// <see cref="Utility.TransformExtension.FindObjectParent"/>의 Caution 부분 참고
    /// </remarks>
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/RecoverableValue")]
    public class GetStaminaFromGameObject : ActionTask
    {
        public BBParameter<GameObject> Target;
        public BBParameter<MainStamina> SaveAs;
        protected override string info => "GameObject로 부터 스태미너를 찾아서 SaveAs로 반환";
        protected override void OnExecute()
        {
            // The search starts from the root returned by FindObjectParent rather than from Target
            // itself. This lets a Target nested deep in the hierarchy still reach components
            // elsewhere under that root.
            var rootObj = Target.value.transform.FindObjectParent();
            var hasStamina = rootObj.GetComponentInChildren<MainStamina>();

            if (hasStamina != null)
            {
                Debug.LogWarning($"부모 = {rootObj.name}, 스태미너 = {hasStamina.name}");
                SaveAs.value = hasStamina;
            }
            else
            {
                SaveAs.value = null;
            }
            EndAction();
        }
    }
}
