/*
 * Keeps a sliding window of three map chunks loaded, and converts map and quest indices into
 * positions, icons and splines inside it. A chunk sits in slot map % 3 of _chunks, and Index is
 * the lowest loaded map, so the window is Index to Index+2. Start waits one end of frame, loads
 * the window around the unlocked progress, and then sets up the decorator and the clouds.
 * TileChunk moves the window by one map while scrolling and refills the slot that fell out. Maps
 * past CloudEdge get a clouded placeholder; uncovered maps load asynchronously, and _mapToLoad
 * discards loads that have gone stale.
 */
using System.Collections;
using System.Collections.Generic;
using ParseModule;
using UnityEngine;
using UserInterface;

public class WorldMapTiler : MonoBehaviour 
{	
	/// <summary>
	/// A map chunk spans 30 world units in z; map index times this height gives the chunk's world
	/// offset.
	/// </summary>
	const float _CHUNK_HEIGHT = 30f;
	public const int _LOADED_CHUNKS = 3;
	const bool usingCloudCover = true;
	/// <summary>
	/// CloudEdge is measured in maps: at least 4.25, otherwise the unlocked map plus 2.25.
	/// </summary>
	const float initialCloudBuffer = 4.25f;
	const float rollingCloudBuffer = 2.25f;

	public static WorldMapTiler Instance;

	[HideInInspector]
	public int Index { get; private set; }

	public float CloudEdge
	{
		get
		{
			// Example: with unlocked map 5 the edge is 7.25, so chunks 0 to 7 count as uncovered.
			return Mathf.Max(initialCloudBuffer, UnlockedProgress.map + rollingCloudBuffer);
		}
	}

	/// <summary>
	/// Indexed by map % 3, not by position within the window.
	/// </summary>
	WorldChunk[] _chunks = new WorldChunk[_LOADED_CHUNKS];

	WorldScroller scroller;

	GameObject questNodePrefab, roadblockNodePrefab, completedRoadblockNodePrefab;

	/// <summary>
	/// The chunk TileChunk most recently asked for; an async load finishing for any other index is
	/// discarded.
	/// </summary>
	int _mapToLoad = -1;

	LevelData Progress 
	{
		get 
		{ 
			// With no active UI state, a default LevelData is used.
			return UserInterface.System.StateMachine.State != null ? StorageMediator.UnlockedProgress : new LevelData();
		}
	}
	
	LevelData UnlockedProgress
	{
		get 
		{ 
			return UserInterface.System.StateMachine.State != null ? StorageMediator.UnlockedProgress : new LevelData();
		}
	}

	public int TopMap 
	{
		get 
		{
			return (Index+_LOADED_CHUNKS-1)%_LOADED_CHUNKS;
		}
	}

	public int BottomMap 
	{
		get 
		{
			return Index%_LOADED_CHUNKS;
		}
	}

	/// <summary>
	/// Consecutive ascending maps, starting at Index.
	/// </summary>
	public List<int> MapsLoaded
	{
		get 
		{
			var loadedMaps = new List<int>();
			for ( int i = Index; i < Index+_LOADED_CHUNKS; ++i )
			{
				loadedMaps.Add(i);
			}
			return loadedMaps;
		}
	}

	void Awake() 
	{
		Instance = this;
	}

	IEnumerator Start() 
	{
		scroller = WorldScroller.instance;
		// Scrolling is blocked while a popup or the options ring is open.
		scroller.canScrollCheck = () => !UserInterface.System.PopupMachine.IsPopupActive && !OptionsSpawn.RingOpen;

		questNodePrefab = Resources.Load<GameObject>("Node");
		roadblockNodePrefab = AssetLibrary.Load<GameObject>("RoadblockPrefab");
		completedRoadblockNodePrefab = Resources.Load<GameObject>("CompletedRoadblockNode");
		yield return new WaitForEndOfFrame();
		Init(UnlockedProgress);
	}

	void Init(LevelData progress)
	{
		LoadMapOnPosition(progress);
		// The decorator reads chunks and Index, so LoadMapOnPosition has to run first.
		decorator.Init(MapsLoaded);
		SetUpClouds();
	}

	public WorldMapDecorator decorator;

	public void SetUpClouds()
	{
		// The cloud wall sits at the next whole map boundary, clamped to two thirds of a chunk
		// past the world's end. For example, CloudEdge 7.25 gives 8 × 30 = 240; with 6 maps, the
		// end is 180 and the wall is placed at 200.
		CloudBox.Instance.SetUp(CloudEdge*ChunkHeight);

		float rawPosition = Mathf.CeilToInt(CloudEdge) * ChunkHeight;
		float mapEnd = MapConstants.MapAmount() * ChunkHeight;

		float clampedPosition = Mathf.Min(rawPosition, mapEnd + ChunkHeight*2/3);
		CloudWall.Instance.Position(clampedPosition);
	}

	/// <summary>
	/// Reuses the current chunk if the progress map is already loaded, otherwise spawns it. Slots
	/// for maps outside the current window are destroyed and refilled, and only after that does
	/// Index move, so the loop's MapsLoaded checks still see the old window.
	/// </summary>
	public void CenterMapOnPosition()
	{                
		var progress = Progress;

		bool loaded = MapsLoaded.Contains(progress.map);
		var chunk = loaded ? _chunks[progress.map%_LOADED_CHUNKS] : SpawnNewChunk(progress.map);
		// The quest marker's chunk-local z decides whether the map below must also be loaded.
		float questZPos = chunk.positionMarkers[progress.quest].localPosition.z;

		bool needsBelow = NeedsMapBelow(progress.map, questZPos);

		int start = StartMap(progress.map, needsBelow);

		for ( int i = 0; i < _LOADED_CHUNKS; ++i )
		{
			int chunkIndex = start+i;
			if ( !MapsLoaded.Contains(chunkIndex) )
			{
				int loadedChunk = chunkIndex%_LOADED_CHUNKS;
				Destroy (_chunks[loadedChunk].gameObject);
				_chunks[loadedChunk] = ( chunkIndex != progress.map )
										? SpawnNewChunk(chunkIndex)
										: chunk;
			}
		}
		Index = start;

		CenterCameraOnPosition(questZPos, progress.map);
	}

	/// <summary>
	/// Example: map 4 with needsBelow gives 3; with 5 maps, 3 + 3 &gt; 5, so the start drops to 2
	/// and the window is maps 2 to 4.
	/// </summary>
	int StartMap(int map, bool needsBelow)
	{
		int start = map;
		if ( needsBelow )
		{
			start--;
		}
		if ( start + ChunkAmount > MapConstants.MapAmount() )
		{
			start--;
		}
		return start;
	}

	void CenterCameraOnPosition(float questZ, int map)
	{
		// Converts chunk-local z to world z by adding map × 30.
		questZ += map * ChunkHeight;
		scroller.CenterCamToZPos(questZ);
	}

	void LoadMapOnPosition(LevelData progress)
	{
		var chunk = SpawnNewChunk(progress.map);
		float questZPos = chunk.positionMarkers[progress.quest].localPosition.z;

		bool needsBelow = NeedsMapBelow(progress.map, questZPos);

		// The progress chunk is stored first, and the loop skips its map so it is not spawned
		// twice.
		_chunks[progress.map%ChunkAmount] = chunk;

		int start = StartMap(progress.map, needsBelow);

		for ( int i = 0; i < ChunkAmount; ++i )
		{
			int chunkIndex = start+i;
			if ( chunkIndex == progress.map )
			{
				continue;
			}
			int loadedChunk = chunkIndex%ChunkAmount;

			_chunks[loadedChunk] = SpawnNewChunk(chunkIndex);
		}
		Index = start;

		CenterCameraOnPosition(questZPos, progress.map);
	}

	bool NeedsMapBelow(int map, float questZ)
	{
		// The map below is needed when the quest sits within a third of the screen height above
		// the cutoff on any map but the first, or when the map is the last one, since the window
		// cannot extend above it.
		return (questZ-scroller.ScreenBoxHeight/3 < scroller.ChunkTileBaseCutoff && map > 0) || map == MapConstants.MapAmount()-1;
	}

	public float ChunkHeight
	{
		get { return _CHUNK_HEIGHT; }
	}

	public int ChunkAmount
	{
		get { return _chunks.Length; }
	}

	public float WorldHeight 
	{ 
		get { return ChunkHeight*MapConstants.MapAmount(); }
	}

	public void TileChunk(bool addToTop)
	{
		// Adding to the top reuses the bottom slot, because (Index+3) % 3 equals Index % 3;
		// scrolling down reuses the top slot, which matches the slot of map Index-1.
		int indexInLoaded = addToTop ? BottomMap : TopMap;
		int chunkIndex = addToTop ? Index+_LOADED_CHUNKS : Index-1;

		Index += addToTop ? 1 : -1;

		if ( ChunkUncovered(chunkIndex) ) 
		{
			AsyncLoadChunk(chunkIndex, indexInLoaded);
		} 
		else 
		{
			// Overwriting _mapToLoad makes any pending async load discard its result.
			_mapToLoad = chunkIndex;
			Destroy(_chunks[indexInLoaded].gameObject);
			_chunks[indexInLoaded] = SpawnNewChunk(chunkIndex);
		}
	}

	WorldChunk SpawnNewChunk(int chunkIndex)
	{
		// Uncovered chunks load the asset named "chunk" followed by the index; covered ones use
		// the shared clouded prefab.
		var mapPrefab = ChunkUncovered(chunkIndex) ? 
			AssetLibrary.Load<GameObject>("chunk"+chunkIndex) : 
			Resources.Load<GameObject>("ChunkClouded");

		var chunkObject = Instantiate(mapPrefab);
		chunkObject.transform.parent = transform;

		return SetupChunk(chunkObject, chunkIndex);
	}

	void AsyncLoadChunk(int chunkIndex, int indexInLoaded)
	{
		_mapToLoad = chunkIndex;
		var chunkAsset = "chunk"+chunkIndex;
		AssetLibrary.Load<GameObject>(chunkAsset, delegate(GameObject chunk) 
		{
			// A load overtaken by a newer TileChunk request is ignored.
			if ( chunkIndex != _mapToLoad ) 
			{
				return;
			}

			Destroy(_chunks[indexInLoaded].gameObject);
			var newChunk = Instantiate(chunk);
			WorldChunk chunkComponent = newChunk.GetComponent<WorldChunk>();
			_chunks[indexInLoaded] = chunkComponent;
			newChunk.transform.parent = transform;

			// Setup and the decorator update run one frame after instantiation, because
			// YieldThenAction yields its null delay first.
			StartCoroutine(YieldThenAction( delegate 
			{
				SetupChunk(newChunk, chunkIndex);
				decorator.UpdateScores(chunkIndex);
			}));
		});
	}

	IEnumerator YieldThenAction(System.Action action, WaitForSeconds delay = null)
	{
		yield return delay;
		if ( action != null )
		{
			action();
		}
	}

	bool ChunkUncovered(int chunk) 
	{
		// Since CloudEdge is fractional, 7.25 uncovers chunk 7 but not chunk 8.
		return chunk <= CloudEdge;
	}

	WorldChunk SetupChunk(GameObject chunk, int chunkIndex)
	{
		WorldChunk worldChunk = chunk.GetComponent<WorldChunk>();

		// A chunk gets the completed roadblock when more roadblocks are completed than its index;
		// with 3 completed, chunks 0, 1 and 2 do.
		var roadblock = ( GameStateController.GameState.RoadblocksCompleted > chunkIndex ) 
						? completedRoadblockNodePrefab : roadblockNodePrefab;

		worldChunk.SpawnNodes(chunkIndex, questNodePrefab, roadblock);

		return worldChunk;
	}

	void AsyncLoadAsset<T>(string asset, System.Action<T> callback) where T : Object
	{
		StartCoroutine(AsyncLoad<T>(asset, callback));
	}

	IEnumerator AsyncLoad<T>(string asset, System.Action<T> callback) where T : Object
	{
		ResourceRequest req = Resources.LoadAsync<T>(asset);
		yield return req;

		if ( callback != null )
		{
			callback((T)req.asset);
		}
	}

	public void RefreshQuests()
	{
		for ( int chunk = 0; chunk < _chunks.Length; ++chunk )
		{
			for ( int quest = 0; quest < _chunks[chunk].icons.Length; ++quest )
			{
				_chunks[chunk].icons[quest].Refresh();
			}
		}
	}

	/// <summary>
	/// Returns the first roadblock, in slot order, that reports IsCurrent, or null if none does.
	/// </summary>
	public RoadBlockIcon FindActiveRoadblock()
	{
		for ( int i = 0; i < _chunks.Length; ++i )
		{
			RoadBlockIcon roadblock = _chunks[i].Roadblock;

			if ( roadblock == null )
			{
				continue;
			}

			if ( roadblock.IsCurrent() )
			{
				return roadblock;
			}
		}
		return null;
	}

	public Vector3 GetIconPosition(int map, int quest)
	{
		return _chunks[Map(map)].positionMarkers[quest].position;
	}

	public Icon GetIcon(int map, int quest)
	{
		return _chunks[Map(map)].icons[quest];
	}

	public BezierSpline GetSpline(int map, int quest)
	{
		return _chunks[Map(map)].GetBezier(quest);	
	}

	/// <summary>
	/// Converts a map index to its slot in _chunks; the result is only meaningful for maps inside
	/// the loaded window.
	/// </summary>
	public int Map(int map)
	{
		return map % _LOADED_CHUNKS;
	}
}
