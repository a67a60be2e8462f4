/*
 * Action that finds a clip in an Animator's controller by name and stores that clip's length in
 * seconds in a blackboard float.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Animation")]
    public class GetAnimationClipLength : ActionTask
    {
        public BBParameter<Animator> Animator;
        public BBParameter<string> TargetClipName;
        public BBParameter<float> SaveAs;

        protected override string info
        {
            get
            {
                return $"<b>{(Animator.value ? Animator.name : "애니메이터")}</b>의 입력받은 \n" +
                       $"<b>{TargetClipName ?? "애니메이션"}({(TargetClipName.value != string.Empty ? TargetClipName.value : "")})</b> 클립의 길이를\n" +
                       $"<b>{SaveAs}</b>에 저장.";
            }
        }

        protected override void OnExecute()
        {
            foreach (AnimationClip clip in Animator.value.runtimeAnimatorController.animationClips)
            {
                // Matching is by substring, and the first clip in controller order wins. An empty
                // name therefore matches the first clip.
                if (clip.name.Contains(TargetClipName.value))
                {
                    SaveAs.value = clip.length;
                    break;
                }
            }

            // The action ends the same way whether or not a clip matched. When nothing matches,
            // SaveAs keeps its previous value.
            EndAction();
        }
    }
}
