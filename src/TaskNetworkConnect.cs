namespace TormeBex
{
	/// <summary>
	/// Network connection task. GameCore only creates it; nothing starts it.
	/// </summary>
	public class TaskNetworkConnect
	{
	}
}
