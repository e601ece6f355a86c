/*
 * Serializable saved level that LoadLevel deserializes. It holds a list of squares per line, move
 * and time values, grid size, sprite ids, collectables and an isTutorial string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class PuzzleData 
{
    public List<List<IntVector2>> lineData;
    public int moves;
    public int time;
    public IntVector2 gridSize;
    public List<int> spriteIds;
    public List<CollectionItem> collectionItems;
	public string isTutorial;

	public override string ToString()
	{
		return string.Format ("Puzzle  [line data: {0} \nmoves: {1} \ntime: {2} \nspriteIds: {3} \ncollection Items: {4} \nisTutorial: {5}] \n", lineData.ContentsToString(), moves, time, spriteIds.ContentsToString(), collectionItems.ContentsToString(), isTutorial);
	}
}
