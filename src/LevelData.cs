using System;

/// <summary>
/// One puzzle: map, quest and level, ordered in that order. Quest -1 is a roadblock puzzle; a
/// freeplay level is a quickplay pack (map), sub-pack (quest) and level.
/// </summary>
[Serializable]
public struct LevelData
{
	public int map;
	public int quest;
	public int level;
	public bool isFreeplay;
	/// <summary>
	/// The friend whose score this play challenges, or empty.
	/// </summary>
	public string challenger;

	/// <summary>
	/// The global quest number, counted across maps from 0.
	/// </summary>
	public int Global
	{
		get { return MapConstants.GlobalQuestNumber(map, quest); }
	}

	/// <summary>
	/// The first puzzle of the map's roadblock.
	/// </summary>
	public LevelData(int map) : this(map, -1, 0, string.Empty)
	{
	}

	public LevelData(int map, int quest) : this(map, quest, 0, string.Empty)
	{
	}

	public LevelData(int map, int quest, int level) : this(map, quest, level, string.Empty)
	{
	}

	public LevelData(int map, int quest, int level, string challenger)
	{
		this.map = map;
		this.quest = quest;
		this.level = level;
		this.challenger = challenger;
		isFreeplay = false;
	}

	public LevelData(int pack, int subPack, int level, bool isFreeplay) : this(pack, subPack, level, string.Empty)
	{
		this.isFreeplay = isFreeplay;
	}

	/// <summary>
	/// Negative when this level comes before the other, zero for the same level, positive after.
	/// </summary>
	public int CompareTo(LevelData other)
	{
		if (map != other.map)
			return map.CompareTo(other.map);
		if (quest != other.quest)
			return quest.CompareTo(other.quest);
		return level.CompareTo(other.level);
	}
}
