/*
 * Exposes a player's scores as a three-level nested float list plus progress. It can look up one
 * score by LevelData and an average by map and quest numbers.
 */
using System.Collections.Generic;

namespace SocialModule
{
    public interface ISocialPlayer
    {
        ISocialUser User
        {
            get;
        }

        List<List<List<float>>> Scores
        {
            get;
            set;
        }

        LevelData Progress
        {
            get;
        }

        float GetLevelScore(LevelData data);

        float GetLevelAverage(int map, int quest);
    }
}
