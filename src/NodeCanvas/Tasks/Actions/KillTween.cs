/*
 * Kills the tween stored in the Tween parameter, such as one saved by the color tween task, and
 * ends at once.
 */
using DG.Tweening;

using NodeCanvas.Framework;

using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ TalviNex/DOTween")]

    public class KillTween : ActionTask
    {
        public BBParameter<Tween> Tween;

        protected override void OnExecute()
        {
            TweenExtensions.Kill(Tween.value);
            EndAction(true);
        }
    }
}
