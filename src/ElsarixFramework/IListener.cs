namespace ElsarixFramework
{
	/// <summary>
	/// Receives the events that ListenerManager sends by name.
	/// </summary>
	public interface IListener
	{
		bool HandleEvent(string eventName, object data);
	}
}
