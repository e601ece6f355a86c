/*
 * Supplies fixed message strings and randomly generated friend scores in the shapes the messaging
 * and leaderboard code consume. Messages are returned as UTF-8 bytes, and scores come from Unity's
 * Random.Range, whose int overload excludes its upper bound.
 */
using System.Collections.Generic;
using UnityEngine;
using SocialModule;

public static class ParseStandIn
{
	/// <summary>
	/// Each entry is type, id and payload separated by "|", with an empty payload where nothing
	/// follows the last bar.
	/// </summary>
	public static List<string> messagesString = new List<string>()
	{
		"LifeRequest|100000000000001|",
		"Moves|100000000000002|",
		"Challenge|100000000000001|32",
		"LifeRequest|100000000000001|",
		"Life|100000000000002|"
	};

	public static List<byte[]> GetMessages()
	{
		List<byte[]> returnList = new List<byte[]>();

		foreach(string message in messagesString)
		{
			returnList.Add(System.Text.Encoding.UTF8.GetBytes(message));
		}
		return returnList;
	}
	
	public static List<int> GetScores(List<string> friends)
	{
		List<int> returnList = new List<int>();
		for (int i = 0; i < friends.Count; i++)
		{
			// The int overload gives values from 1 to 29.
			returnList.Add(Random.Range(1, 30));
		}
		return returnList;
	}

	/// <summary>
	/// Builds map, then quest, then level scores for each friend, at most 12 maps of 10 quests of 5
	/// levels, and writes them into the given friend objects.
	/// </summary>
	public static List<ISocialPlayer> GetMapScores(List<int> maps, List<ISocialPlayer> friends)
	{
        for (int i = 0; i < friends.Count; i++)
       	{
        	List<List<List<float>>> friendScore = new List<List<List<float>>>();
            
            bool noQuest = false;
            for (int map = 0; map < 12; map++)
            {
 				List<List<float>> mapScore = new List<List<float>>();
                for (int quest = 0; quest < 10; quest++)
                {
                	List<float> questScore = new List<float>();
                    for (int level = 0; level < 5; level++)
                    {
                    	// Once set, noQuest stays set for this friend and ends all three loops.
                    	noQuest = noQuest || Random.Range(0,100) == 0; //Roughly 1% chance per level that the rest of the levels won't be played
                        // Resetting on each level means maps 0 to 3 are always full, with 50
                        // scores each.
                        if (map < 4) //Always fill out first four maps
                        {
                        	noQuest = false;
                        }
                        if(noQuest)
                        {
                          	break;
                        }
                        questScore.Add(LvlScore());
                  	}
                    // A partly filled or empty quest list is still added before breaking. A
                    // trigger at map 5, quest 3, level 2 leaves that quest with 2 scores and the
                    // result with maps 0 to 5.
                    mapScore.Add(questScore);
                    if(noQuest)
                    {
                        break;
                   	}
              	}
              	friendScore.Add(mapScore);
                if(noQuest)
                {
                	break;
               	}
            }
            friends[i].Scores = friendScore;
        }
        return friends;
	}

    static float LvlScore()
    {
    	// Int arguments give a whole number from 1000 to 149999, returned as a float.
    	return Random.Range(1000,150000);
    }

    public static List<int> GetLevelScores(List<string> friends)
	{
		List<int> returnList = new List<int>();
		for (int i = 0; i < friends.Count; i++)
		{
			returnList.Add(Random.Range(20, 350));
		}
		return returnList;
	}
}
