/*
 * Places the player's avatar and friends' markers on the loaded map chunks, and sets crowns on
 * quests where no friend's average score beats the user's. Init runs once the tiler has loaded
 * chunks. It spawns the avatar and either places it or walks it to the newly unlocked quest,
 * spawns a pulse at the unlocked quest, and then fetches friend scores asynchronously.
 * OnFriendsRetrieved fills _friends and _crownedQuests and sets _loadedFriends. After that, each
 * UpdateScores call for a newly loaded map fetches scores again and places friends and crowns on
 * that map. LateUpdate bobs the avatar frame, except while MoveRunner is animating it.
 */
using Ads;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ParseModule;
using SocialModule;
using UserInterface;


public class WorldMapDecorator : MonoBehaviour 
{
	/// <summary>
	/// Scales the avatarBounce curve value in LateUpdate: a curve value of 1 lifts the frame 0.25
	/// units above its starting local height.
	/// </summary>
	const float BounceHeight = 0.25f;

	const int MaxStack = 3;

	List<ISocialPlayer> _friends = null;
	/// <summary>
	/// A friend present as a key already has a marker, so PlaceFriends never spawns a second marker
	/// for that friend.
	/// </summary>
	Dictionary<ISocialPlayer, Transform> _friendMarkers = null;

	WorldMapTiler mapTiler;

	public GameObject friendMarker;

	/// <summary>
	/// Maps a map index to the quest indices the user is crowned on; FindCrownedQuests fills each
	/// map once and PlaceCrowns reads it.
	/// </summary>
	Dictionary<int, List<int>> _crownedQuests;

	Transform _avatar;
	Transform _avatarFrame;
	/// <summary>
	/// Baseline for the bounce: the frame's local y at spawn time.
	/// </summary>
	float _initAvatarFrameHeight;

	/// <summary>
	/// Becomes true only after the first friend retrieval; until then _friends and _crownedQuests
	/// are null, and UpdateScores skips fetching.
	/// </summary>
	bool _loadedFriends = false;
	/// <summary>
	/// Global quest number mapped to the markers standing on it, in spawn order; a marker's index
	/// in its list sets its stacking offset.
	/// </summary>
	Dictionary<int, List<Transform>> _markersPerQuest = null;

	/// <summary>
	/// Extra shift for a marker on a roadblock (quest equal to QuestAmount), so it does not overlap
	/// the regular nodes.
	/// </summary>
	Vector3 roadblockOffset = new Vector3(0.9f, 0.7f, -1.5f);
	public AnimationCurve avatarBounce;

	GameObject _iconPulse;
	/// <summary>
	/// True while MoveRunner runs, so LateUpdate leaves the frame alone.
	/// </summary>
	bool _moving = false;

	/// <summary>
	/// Highest map passed to Init or SetUpMap; ShouldSpawnFriend uses it to find the last puzzle.
	/// </summary>
	int _maxLoadedMap;

	public void Init(List<int> maps)
	{
		// With no active UI state nothing is built, and every dictionary stays null.
		if (UserInterface.System.StateMachine.State == null) 
		{
			return;
		}
		
		// SpawnAvatar records into _markersPerQuest, so the dictionaries must exist before it is
		// called.
		_friendMarkers = new Dictionary<ISocialPlayer, Transform>();
		_markersPerQuest 
		= new Dictionary<int, List<Transform>>();

		mapTiler = WorldMapTiler.Instance;

		_avatar = SpawnAvatar();

		// Child 0 is the frame that bounces; its own first child holds the SpriteRenderer used for
		// profile pictures.
		_avatarFrame = _avatar.GetChild(0);
		_initAvatarFrameHeight = _avatarFrame.localPosition.y;
		SetUpAvatar();

		_iconPulse = SpawnQuestPulse();

		// The last entry is taken as the highest map; the tiler's MapsLoaded list is ascending.
		_maxLoadedMap = maps[maps.Count-1];

		if ( SocialNetwork.Service.IsLoggedIn ) 
		{
			// When the server cannot be reached, no friends are fetched and _loadedFriends stays
			// false, so later UpdateScores calls do nothing.
			if ( !Reachability.IsServerReachable ) 
			{
				return;
			}
			SocialConduit.RetrieveMapScores
			( 
				maps, 
				(List<ISocialPlayer> friends) => 
				{	
					// Unity's overloaded equality makes a destroyed decorator compare equal to
					// null, and the callback can arrive after that happens.
					if ( this == null )
						return;
						
					OnFriendsRetrieved(friends, maps);
				} 
			);
		}
	}

	void OnFriendsRetrieved(List<ISocialPlayer> friends, List<int> maps)
	{
		_friends = friends.Clone();

		PlaceFriends();

		_crownedQuests = new Dictionary<int, List<int>>();
		for ( int i = 0; i < maps.Count; ++i )
		{
			// FindCrownedQuests has to run before PlaceCrowns, because PlaceCrowns indexes
			// _crownedQuests by the map.
			FindCrownedQuests(maps[i]);
			PlaceCrowns(maps[i]);
		}
		_loadedFriends = true;

		// Maps the tiler loaded while the request was pending are not in the requested list, so
		// each one gets its own UpdateScores.
		CheckForNewMaps(maps);
	}

	GameObject SpawnQuestPulse()
	{
		var progress = StorageMediator.UnlockedProgress;
		var pos = mapTiler.GetIconPosition(progress.map, progress.quest);

		// If no "NodePulse" resource exists, the pulse is null; MoveRunner checks for this before
		// moving it.
		var prefab = Resources.Load<GameObject>("NodePulse");
		if ( prefab != null )
		{
			return Instantiate(prefab, pos, new Quaternion());
		}
		return null;
	}

	void LateUpdate()
	{
		if ( !_avatar || _moving )
			return;

		Vector3 avatarFrameLocalPosition = _avatarFrame.localPosition;
		// The curve is sampled on the level's clock, so the bounce phase depends on time since
		// load rather than on when the avatar appeared.
		avatarFrameLocalPosition.y = 
			avatarBounce.Evaluate(Time.timeSinceLevelLoad) * BounceHeight + _initAvatarFrameHeight;
		_avatarFrame.localPosition = avatarFrameLocalPosition;
	}

	void CheckForNewMaps(List<int> maps)
	{
		var mapsLoaded = mapTiler.MapsLoaded;

		for ( int i = 0; i < mapsLoaded.Count; ++i )
		{
			if ( !maps.Contains(mapsLoaded[i]) )
			{
				UpdateScores(mapsLoaded[i]);
			}
		}
	}

	Transform SpawnMarker()
	{
		GameObject marker = GameObject.Instantiate<GameObject>(friendMarker);
		return marker.transform;
	}

	Transform SpawnAvatar()
	{
		Transform avatar = SpawnMarker();
		if ( SocialNetwork.Service.IsLoggedIn )
		{
			// Only a logged-in avatar joins quest grouping and stacking with friend markers.
			RecordMarker(StorageMediator.UnlockedProgress, avatar);
			var sRenderer = avatar.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
			SocialNetwork.Service.RetrieveProfilePicture
			( 
				SocialNetwork.Service.UserId,
				(result, texture) => 
				{
					// The renderer check skips the assignment if the marker was destroyed before
					// the picture arrived.
					if ( sRenderer && result.Succeeded )
					{
						sRenderer.sprite 
						= SpriteTools.SpriteFromTexture(texture);
					}
				} 
			);
		}
		
		return avatar;
	}

	void RecordMarker(LevelData progress, Transform marker)
	{
		int quest = GlobalQuest(progress);

		// The first marker on a quest starts a list. When a second arrives, a MarkerGroup is added
		// to the first marker, and that group then receives each later marker.
		if ( _markersPerQuest.ContainsKey(quest) )
		{
			_markersPerQuest[quest].Add(marker);
			if ( _markersPerQuest[quest].Count == 2 )
			{
				_markersPerQuest[quest][0].gameObject.AddComponent<MarkerGroup>();
			}

			MarkerGroup group 
			= _markersPerQuest[quest][0].gameObject.GetComponent<MarkerGroup>();

			if ( group != null )
			{
				group.AddMarkers(marker);
			}
		}
		else
		{
			_markersPerQuest.Add(quest, new List<Transform>() { marker });
		}
	}

	int MarkersAtPos(LevelData progress)
	{
		int quest = GlobalQuest(progress);
		if ( _markersPerQuest.ContainsKey(quest) )
		{
			return _markersPerQuest[quest].Count;
		}
		return 0;
	}

	Transform SpawnFriend(ISocialPlayer player)
	{
		Transform marker = SpawnMarker();
		var sRenderer = marker.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();

		RecordMarker(player.Progress, marker);

		SocialNetwork.Service.RetrieveProfilePicture
		( 
			player.User.Id, 
			(result, texture) => 
			{
				if ( sRenderer && result.Succeeded )
				{
					sRenderer.sprite = SpriteTools.SpriteFromTexture(texture);
				}
			} 
		);
		return marker;
	}

	public void UpdateScores(int mapLoaded)
	{
		// Does nothing unless the map state is the active UI state.
		var mapState = UserInterface.System.StateMachine.State as MapState;
		if ( mapState == null ) 
		{
			return;
		}

		if ( SocialNetwork.Service.IsLoggedIn ) 
		{
			if ( _loadedFriends ) 
			{
				if ( !Reachability.IsServerReachable ) 
				{
					return;
				}
				
				SocialConduit.RetrieveMapScores
				( 
					new List<int>() { mapLoaded }, 
					(List<ISocialPlayer> friends) => 
					{	
						if ( this == null )
							return;
						// The list passed to this callback is not stored; SetUpMap works with
						// _friends from the first retrieval.
						SetUpMap(mapLoaded);
					} 
				);
			}
		} 
		else 
		{
			// Logged out, there are no friends to place; the avatar is placed again because the
			// new map may contain its position.
			PlaceAvatar();
		}
	}

	void SetUpMap(int mapLoaded)
	{
		// Max keeps the value from dropping when scrolling loads a lower map.
		_maxLoadedMap = Mathf.Max(_maxLoadedMap, mapLoaded);
		// Friends who already have markers are skipped, so only friends on newly loaded maps
		// spawn.
		PlaceFriends();
		FindCrownedQuests(mapLoaded);
		PlaceCrowns(mapLoaded);
	}

	void FindCrownedQuests(int map)
	{
		if ( _crownedQuests.ContainsKey(map) )
			return;
		
		var user = SocialConduit.Player;

		var quests = new List<int>();
		// Scores are indexed by map, then by quest. The scan stops at the first quest the game
		// state reports as not completed, so crowns only appear on the leading run of completed
		// quests.
		if ( user.Scores.Count > map )
		{
			for ( int i = 0; i < user.Scores[map].Count; ++i )
			{
				if ( !GameStateController.CompletedQuest(map, i) )
				{
					break;
				}

				if ( UserHighestScore(user, map, i) )
				{
					quests.Add(i);
				}
			}
		}
		_crownedQuests.Add(map, quests);
	}

	/// <summary>
	/// Ties go to the user: the result is false only when some friend's average is strictly higher.
	/// With no friends, every completed quest is crowned.
	/// </summary>
	bool UserHighestScore(ISocialPlayer user, int map, int quest)
	{
		for ( int i = 0; i < _friends.Count; ++i )
		{
			if ( user.GetLevelAverage(map, quest) 
			     < _friends[i].GetLevelAverage(map, quest) )
			{
				return false;
			}
		}
		return true;
	}

	public void PlaceFriends()
	{
		for ( int i = 0; i < _friends.Count; ++i )
		{
			var progress = _friends[i].Progress;

			bool isNotPlaced = !_friendMarkers.ContainsKey(_friends[i]);
			bool spawnFriend = isNotPlaced && ShouldSpawnFriend(progress);
			if ( spawnFriend )
			{
				_friendMarkers.Add(_friends[i], SpawnFriend(_friends[i]));

				PlaceMarker(progress, _friendMarkers[_friends[i]]);
				OffsetMarker(_friendMarkers[_friends[i]], _friends[i].Progress);
			}
		}
	}

	/// <summary>
	/// Friends on unloaded maps wait until their map loads. A friend exactly on the last puzzle of
	/// the last quest of _maxLoadedMap shows only if that map is the final map. For example, with
	/// 10 maps and _maxLoadedMap 4, a friend at that end point is hidden; with _maxLoadedMap 9, the
	/// friend is shown.
	/// </summary>
	bool ShouldSpawnFriend(LevelData friendProgress)
	{
		if ( !MapLoaded(friendProgress.map) )
		{
			return false;
		}

		int lastMap = _maxLoadedMap;
		int lastQuestIndex = MapConstants.QuestAmount(lastMap)-1;
		int lastPuzzleIndex = MapConstants.PuzzleAmount(lastMap, lastQuestIndex)-1;
		var endOfDemo = new LevelData(lastMap, lastQuestIndex, lastPuzzleIndex, string.Empty);
		bool isOnDemoEnd = endOfDemo.CompareTo(friendProgress) == 0;

		if ( !isOnDemoEnd )
		{
			return true;
		}

		//is on demo end
		else 
		{
			return friendProgress.map == MapConstants.MapAmount()-1;
		}

	}

	void OffsetMarker(Transform marker, LevelData progress)
	{
		int myOffset = FindIndexOfMarker(marker, progress);
		// Index 0 gets no shift, index 1 shifts by (0.08, 0, 0.1), and index 2 or higher is capped
		// at (0.16, 0, 0.2).
		marker.position += new Vector3(0.08f, 0, 0.1f) * Mathf.Min(myOffset,2);
	}

	int FindIndexOfMarker(Transform marker, LevelData progress)
	{
		int quest = GlobalQuest(progress);
		if ( !_markersPerQuest.ContainsKey(quest) )
		{
			return 0;
		}
		return _markersPerQuest[quest].IndexOf(marker);
	}

	int GlobalQuest(LevelData progress)
	{
		return MapConstants.GlobalQuestNumber(progress.map, progress.quest);
	}

	/// <summary>
	/// With OverrideComplete set and quests still available, the avatar starts at spline point 1,
	/// which MoveRunner treats as the path's start, and walks from there; players without a
	/// purchase see an ad first. When all available quests are finished, a popup is queued and the
	/// avatar is placed on MaximumLevel.
	/// </summary>
	void SetUpAvatar()
	{
		var mapState = UserInterface.System.StateMachine.State as MapState;
		if ( mapState != null && mapState.OverrideComplete )
		{
			if ( !FinishedAvailableQuests() )
			{
				var progress = StorageMediator.UnlockedProgress;
				var spline = mapTiler.GetSpline(progress.map, progress.quest);
				_avatar.position = spline.GetPoint(1);
				
				if ( HasMadePurchase() )
				{
					MoveAvatar();
				}
				else
				{
					PlayInterstitial();
				}
			}
			else 
			{
				StartCoroutine(ShowFinishedPopup());
				PlaceAvatar();
			}
		}
		else 
		{
			PlaceAvatar();
		}
	}

	void PlayInterstitial()
	{
		// The counter persists in PlayerPrefs and increases on every call, whether or not an ad
		// shows.
		int adventureAdsPlayed = PlayerPrefs.GetInt("AdventureAdsPlayed");
		adventureAdsPlayed += 1;
		PlayerPrefs.SetInt("AdventureAdsPlayed", adventureAdsPlayed);

		// A video plays only when the counter is a multiple of AdvVideoAdFreq; with a frequency of
		// 3, that is calls 3, 6, 9 and so on. Each branch either passes MoveAvatar to the ad's
		// completion callback or calls it directly.
		if ( AdVendor.Video.IsAvailable
			(showError:false) && adventureAdsPlayed
			%ConfigController.Config.AdvVideoAdFreq == 0 )
		{
			AdVendor.Video.Launch( _ => MoveAvatar(), 
			                      	false);
		} 
		else if ( AdVendor.Interstitial.IsAvailable() )
		{
			AdVendor.Interstitial.Launch( _ => MoveAvatar() );
		}
		else 
		{
			MoveAvatar();
		}
	}

	public void PlaceAvatar()
	{
		// Past the last available quest, unlocked progress points beyond MaximumLevel, so the
		// avatar stands on MaximumLevel instead.
		LevelData progress = 
			FinishedAvailableQuests() ? MapConstants.MaximumLevel : StorageMediator.UnlockedProgress;
		PlaceMarker(progress, _avatar);
	}

	bool FinishedAvailableQuests()
	{
		return StorageMediator.UnlockedProgress.CompareTo(MapConstants.MaximumLevel) > 0;
	}

	/// <summary>
	/// Markers on maps outside the loaded window are hidden rather than destroyed, and a later call
	/// shows them again. The position uses the chunk slot map % ChunkAmount, plus 0.3 in z, plus
	/// the roadblock shift when the quest equals QuestAmount.
	/// </summary>
	void PlaceMarker(LevelData position, Transform marker)
	{
		if ( MapLoaded(position.map) )
		{
			marker.gameObject.SetActive(true);

			int chunk = position.map % mapTiler.ChunkAmount;
			var offset = new Vector3(0, 0, 0.3f);

			if ( position.quest == MapConstants.QuestAmount(position.map) )
			{
				offset += roadblockOffset;
			}

			marker.position = mapTiler.GetIconPosition(chunk, position.quest);
			marker.position += offset;
		}
		else
		{
			marker.gameObject.SetActive(false);
		}
	}

	public bool MapLoaded(int map)
	{
		// The loaded window is [Index, Index + ChunkAmount); with Index 2 and 3 chunks, that
		// covers maps 2, 3 and 4.
		return map >= mapTiler.Index && map < mapTiler.Index+mapTiler.ChunkAmount;
	}

	void PlaceCrowns(int loadedMap)
	{
		for ( int i = 0; i < _crownedQuests[loadedMap].Count; ++i )
		{
			SetCrownState(loadedMap, _crownedQuests[loadedMap][i], true);
		}
	}

	void SetCrownState(int map, int quest, bool state)
	{
		// chunk-relative mapping
		map %= mapTiler.ChunkAmount;

		var icon = (QuestIcon)mapTiler.GetIcon(map, quest);
		if ( icon == null )
		{
			return;
		}
		icon.SetCrown(state);
	}

	public void MoveAvatar()
	{
		StartCoroutine(MoveRunner());
	}

	bool HasMadePurchase()
	{
		if ( WalletController.Wallet.FiatReceipts == null )
		{
			return false;
		}
		return WalletController.Wallet.FiatReceipts.Count > 0;
	}

	IEnumerator MoveRunner()
	{
		// Stops LateUpdate's bobbing for the length of the walk.
		_moving = true;

		var position = StorageMediator.UnlockedProgress;

		var spline = mapTiler.GetSpline(position.map, position.quest);

		// A roadblock has no quest icon to unlock, so it receives an offset lerp instead.
		bool roadblock = position.quest == MapConstants.QuestAmount(position.map);
		QuestIcon icon = null;
		
		if ( !roadblock )
		{
			icon = mapTiler.GetIcon(position.map, position.quest) as QuestIcon;
			// The icon is locked first, so the unlock fade plays only after any popup has closed.
			icon.SetLocked(isLock:true);
		}

		if ( _iconPulse )
		{
			// clouds may be covering it
			_iconPulse.transform.position 
			= mapTiler.GetIconPosition(position.map, position.quest);
		}

		while ( UserInterface.System.PopupMachine.IsPopupActive )
		{
			yield return null; // wait until popup is done
		}

		float t = 0;
		float initialTime = Time.time;

		if ( !roadblock )
		{
			icon.FadeUnlock();
		}

		while ( t < 1 )
		{
			// The walk lasts 1.75 seconds: at 0.875 s, t is 0.5 and p is 0.5.
			t = (Time.time-initialTime)/1.75f;
			float p = 1-t; // spline path t is from end point to start
			Vector3 offset = Vector3.zero;
			if ( roadblock )
			{
				// give it a bump to separate from the defaults nodes
				offset = Vector3.Lerp(Vector3.zero, roadblockOffset, t);
			}
			_avatar.position = spline.GetPoint(p) + offset;
			yield return null;
		}

		Vector3 finishPos = _avatar.position;

		if ( !roadblock )
		{
			// After reaching a quest node, the avatar rises 0.3 units over 0.2 seconds; roadblocks
			// skip this.
			Vector3 hoverPos = finishPos + new Vector3(0, 0.3f, 0);

			initialTime = Time.time;
			t = 0;
			while ( t < 1 )
			{
				t = (Time.time-initialTime)/0.2f;
				_avatar.position = Vector3.Lerp(finishPos, hoverPos, t);
				yield return null;
			}
		}

		// Bobbing resumes on the frame child only, so the avatar root stays at its final position.
		_moving = false;
	}

	IEnumerator ShowFinishedPopup()
	{
		// Waits for any open popup to close, so this popup does not overlap it.
		while ( UserInterface.System.PopupMachine.IsPopupActive )
		{
			yield return null; // wait until popup is done
		}

		UserInterface.System.PopupMachine.Spawn(new FinishedAllPopup(), false);
	}
}
