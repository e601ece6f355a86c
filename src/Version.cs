using UnityEngine;

/// <summary>
/// The build's version and build time, read from the Version resource.
/// </summary>
public static class Version
{
	/// <summary>
	/// version is the binary version ("1.2.0"); versionTime is the build time in a form
	/// Convert.ToDateTime reads.
	/// </summary>
	public class VersionInfo
	{
		public string version;
		public string versionTime;
	}

	private static VersionInfo _info;

	public static VersionInfo GetVersionInfo()
	{
		if (_info == null)
		{
			TextAsset asset = Resources.Load<TextAsset>("Version");
			_info = asset != null ? FileIO.Deserialize<VersionInfo>(asset.text) : new VersionInfo();
		}
		return _info;
	}
}
