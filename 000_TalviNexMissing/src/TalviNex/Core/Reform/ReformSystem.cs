using System.Collections;

namespace TalviNex.Core.Reform
{
    /// <summary>
    /// Reforming (recolouring furniture, changing a broomstick's type): the success effect each kind plays, set by
    /// the workstation's CraftingEffectSequencePlayer.
    /// </summary>
    public static class ReformSystem
    {
        public static IEnumerator ColorReformingEffectSequenceCoroutine;
        public static IEnumerator BroomStickReformingEffectSequenceCoroutine;

        public static void SetColorReformingEffect(IEnumerator effect) => ColorReformingEffectSequenceCoroutine = effect;

        public static void SetBroomStickReformingEffect(IEnumerator effect) => BroomStickReformingEffectSequenceCoroutine = effect;
    }
}
