/*
 * Exposes three console commands that only forward their argument to static events, so whatever
 * subscribes to OnRequestVFXChange or OnRequestVFXOpacityChange reacts to them. With no
 * subscriber, each command does nothing.
 */
namespace TalviNex.EntityEnvironmentVFX.QuantumConsole
{
    // QuantumConsole 사용 안해도 이것이 대체할 클래스를 추가한다.
    public static class EEVFXBufferViewerCommands
    {
        internal const string COMMAND_REQUEST_SHOW_BUFFER = "vfxbuffer-show";
        internal const string COMMAND_REQUEST_HIDE_BUFFER = "vfxbuffer-hide";
        internal const string COMMAND_REQUEST_CHANGE_BUFFER_ALPHA = "vfxbuffer-alpha";

        internal static event System.Action<string> OnRequestVFXChange;
        internal static event System.Action<float> OnRequestVFXOpacityChange;

        [QFSW.QC.Command(COMMAND_REQUEST_SHOW_BUFFER)]
        private static void RequestChangeBufferView(string vfxName)
        {
            OnRequestVFXChange?.Invoke(vfxName);
        }

        [QFSW.QC.Command(COMMAND_REQUEST_HIDE_BUFFER)]
        private static void RequestHideBufferView()
        {
            // Hiding is signalled on the same event as showing, with a null name in place of a VFX
            // name.
            OnRequestVFXChange?.Invoke(null);
        }

        [QFSW.QC.Command(COMMAND_REQUEST_CHANGE_BUFFER_ALPHA)]
        private static void RequestChangeBufferAlpha(float opacity)
        {
            OnRequestVFXOpacityChange?.Invoke(opacity);
        }
    }
}
