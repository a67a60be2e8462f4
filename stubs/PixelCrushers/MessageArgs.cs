// Stand-in for PixelCrushers.MessageArgs (Pixel Crushers common): one message as handed to listeners.
namespace PixelCrushers
{
    public struct MessageArgs
    {
        public object sender;
        public object target;
        public string message;
        public string parameter;
        public object[] values;

        public MessageArgs(object sender, object target, string message, string parameter, object[] values = null)
        {
            this.sender = sender;
            this.target = target;
            this.message = message;
            this.parameter = parameter;
            this.values = values;
        }

        public object firstValue => values != null && values.Length > 0 ? values[0] : null;
    }
}
