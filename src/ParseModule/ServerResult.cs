namespace ParseModule
{
	/// <summary>
	/// The outcome of a server call: isSuccessful, and on failure the error text the callers log.
	/// </summary>
	public class ServerResult
	{
		public bool isSuccessful;
		public string error;

		public ServerResult()
		{ }
	}

	/// <summary>
	/// A server call's outcome with its payload; on failure the payload stays default(T).
	/// </summary>
	public class ServerResult<T> : ServerResult
	{
		public T payload;

		public ServerResult()
		{ }
	}
}
