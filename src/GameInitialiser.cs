using System.IO;
using Parse;
using ParseModule;
using ParseModule.ServerData;
using UnityEngine;

/// <summary>
/// The start of the program, on the first scene: creates the objects that scene holds, kept
/// across scene loads, and initialises Parse from the settings file.
/// </summary>
public class GameInitialiser : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<ThreadManager>();
		InitialiseParse();
	}

	/// <summary>
	/// Registers the server classes, so queries and the current user come back as them, and points
	/// the config at the settings file.
	/// </summary>
	private static void InitialiseParse()
	{
		ParseConfig.SettingsFile = Path.Combine(Application.dataPath, "Resources", "ParseConfig.json");
		ParseObject.RegisterSubclass<User>();
		ParseObject.RegisterSubclass<ParseModule.ServerData.Social>();
		ParseObject.RegisterSubclass<ParseModule.ServerData.GameState>();
		ParseObject.RegisterSubclass<Wallet>();
		ParseObject.RegisterSubclass<Messages>();
		ParseObject.RegisterSubclass<Support>();
		ParseObject.RegisterSubclass<DurableProduct>();
		ParseObject.RegisterSubclass<ConsumableProduct>();
		ParseObject.RegisterSubclass<CompositeProduct>();
		ParseObject.RegisterSubclass<AnimalProduct>();
		ParseObject.RegisterSubclass<AssetMetaData>();
		ParseObject.RegisterSubclass<Announcement>();
	}
}
