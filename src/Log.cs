/// <summary>
/// Decides which log lines are written: a line is written when its verbosity is at least the
/// level set for its type.
/// </summary>
public static class Log
{
	public enum Type
	{
		Server,
		Social,
		Wallet
	}

	public enum Verbosity
	{
		Entry,
		Info,
		Warning,
		Error
	}

	/// <summary>
	/// The lowest verbosity written for each type, indexed by Type.
	/// </summary>
	public static Verbosity[] Levels = { Verbosity.Info, Verbosity.Info, Verbosity.Info };

	public static bool Validate(Type type, Verbosity verbosity = Verbosity.Info)
	{
		return verbosity >= Levels[(int)type];
	}
}
