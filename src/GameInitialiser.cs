using System.IO;
using Parse;
using ParseModule;
using ParseModule.ServerData;
using UnityEngine;
using UnityEngine.EventSystems;
using UserInterface;
using UserInterface.System;

/// <summary>
/// The start of the program, on the first scene: creates the objects that scene holds, kept
/// across scene loads (the UI event system and the tap sound among them), initialises Parse from
/// the settings file, and then opens the first load screen; it saves the user when the player
/// leaves the game.
/// </summary>
public class GameInitialiser : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<ThreadManager>();
		gameObject.AddComponent<AssetLoader>();
		gameObject.AddComponent<AssetDownloader>();
		gameObject.AddComponent<AssetCache>();
		gameObject.AddComponent<LifeTracker>();
		gameObject.AddComponent<EventSystem>();
		gameObject.AddComponent<CheckUIButton>();
		if (AudioPool.Instance == null)
			gameObject.AddComponent<AudioPool>();
		InitialiseParse();
	}

	/// <summary>
	/// Runs once every object of the scene is awake.
	/// </summary>
	private void Start()
	{
		StateMachine.NewState(new FirstLoadState());
	}

	/// <summary>
	/// The player leaves the game: the local user is saved, so nothing bought since the last save
	/// point is lost.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (paused)
			UserController.Save();
	}

	private void OnApplicationQuit()
	{
		UserController.Save();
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
