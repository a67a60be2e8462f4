/*
 * System message payload with an optional sound name, valid only when its message text is neither
 * null nor empty.
 */
namespace TalviNex
{
	public struct SystemMessageFormat : INotificationArgument
	{
		public string Message;
		public string SoundName;

		public SystemMessageFormat(string message)
		{
			Message   = message;
			SoundName = null;
		}

		public SystemMessageFormat(string message, string soundName)
		{
			Message   = message;
			SoundName = soundName;
		}

		public bool IsValid => !string.IsNullOrEmpty(Message);
	}
}
