using Febucci.UI.Core;

namespace TalviNex
{
    /// <summary>
    /// The typewriter of the game's dialogue panels; it remembers which one typed last, so that other UI can wait
    /// for the line being typed.
    /// </summary>
    public class CustomTextAnimatorPlayer : TAnimPlayerBase
    {
        public static CustomTextAnimatorPlayer LastShowing { get; private set; }

        public override void ShowText(string text)
        {
            LastShowing = this;
            base.ShowText(text);
        }

        private void OnDestroy()
        {
            if (LastShowing == this)
                LastShowing = null;
        }
    }
}
