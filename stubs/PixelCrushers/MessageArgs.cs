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

        public bool hasTarget => target != null;
        public object firstValue => values != null && values.Length > 0 ? values[0] : null;
        public int intValue => firstValue is int i ? i : 0;
        public string targetString => target as string;

        public bool IsRequiredSender(string requiredSender)
        {
            if (string.IsNullOrEmpty(requiredSender)) return true;
            return sender is UnityEngine.Component c ? c.name == requiredSender : sender?.ToString() == requiredSender;
        }
    }
}
