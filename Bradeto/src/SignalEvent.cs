namespace Bradeto
{
	/// <summary>
	/// Represents a single signal. This class is intended to be used as the base unit for application-specific
	/// events.
	/// </summary>
	public class SignalEvent
	{
		/// <summary>
		/// Holds no state; subclasses carry whatever data their signal needs.
		/// </summary>
		public SignalEvent()
		{
		}
	}

}
