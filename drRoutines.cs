/// <summary>
/// Counts the SDK's requests in flight, so drClient can tell when its start-up fetches are over.
/// </summary>
public class drRoutines
{
	private static int _running = 0;

	/// <summary>
	/// True when no SDK request is in flight.
	/// </summary>
	public static bool isReady
	{
		get { return _running == 0; }
	}

	public static void Begin()
	{
		_running++;
	}

	public static void End()
	{
		_running--;
	}
}
