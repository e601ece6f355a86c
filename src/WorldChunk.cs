using UnityEngine;
using UserInterface;

/// <summary>
/// One map of the world, on its chunk prefab. Its spots run along the map's path: quest i sits on
/// spot i and the roadblock on the spot after the map's last quest; spots past that stay empty.
/// </summary>
public class WorldChunk : MonoBehaviour
{
	/// <summary>
	/// The spots, direct children of the chunk, so their local z counts from the chunk's base.
	/// </summary>
	public Transform[] positionMarkers;

	/// <summary>
	/// For each spot, the path walked to it from the spot before: point 0 at the spot, point 1 at the
	/// spot before.
	/// </summary>
	[SerializeField]
	BezierSpline[] _paths;

	/// <summary>
	/// The spawned icons: the quests in order, then the roadblock.
	/// </summary>
	[HideInInspector]
	public Icon[] icons;

	/// <summary>
	/// The roadblock still to pass, or null when it is passed or the map has no spots.
	/// </summary>
	public RoadBlockIcon Roadblock { get; private set; }

	/// <summary>
	/// Places the chunk at its map's height in the world and puts a quest node on each of the map's
	/// quest spots and the roadblock node on the spot after them.
	/// </summary>
	public void SpawnNodes(int map, GameObject quest, GameObject roadblock)
	{
		transform.localPosition = new Vector3(0, 0, map * WorldMapTiler.Instance.ChunkHeight);

		Roadblock = null;
		if (positionMarkers.Length == 0)
		{
			icons = new Icon[0];
			return;
		}

		int quests = Mathf.Min(MapConstants.QuestAmount(map), positionMarkers.Length - 1);
		icons = new Icon[quests + 1];
		for (int i = 0; i < quests; ++i)
		{
			icons[i] = SpawnNode(quest, map, i);
		}
		icons[quests] = SpawnNode(roadblock, map, quests);
		Roadblock = icons[quests] as RoadBlockIcon;
	}

	Icon SpawnNode(GameObject prefab, int map, int spot)
	{
		GameObject node = Instantiate(prefab);
		node.transform.SetParent(positionMarkers[spot], false);

		Icon icon = node.GetComponent<Icon>();
		icon.SetLevelData(map, spot);
		return icon;
	}

	public BezierSpline GetBezier(int quest)
	{
		return _paths[quest];
	}
}
