/*
 * Pairs a social user with their scores, indexed by map, then quest, then level. Progress is
 * recomputed on every read as the last level of the last quest of the last map. The score queries
 * return 0 for any position that compares beyond that progress.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SocialModule
{
    public class SocialPlayer : ISocialPlayer
    {
        List<List<List<float>>> _scores = new List<List<List<float>>>();

        public SocialPlayer(ISocialUser user)
        {
            User = user;
        }

        public SocialPlayer(ISocialUser user, List<List<List<float>>> scores)
        {
            User = user;
            Scores = scores;
        }

        public ISocialUser User { get; private set; }

        public List<List<List<float>>> Scores
        {
            get
            {
                return _scores;
            }
            set
            {
                _scores = value;
            }
        }

        public LevelData Progress
        {
            get { return CalculateProgress(); }
        }

        public float GetLevelScore(LevelData data)
        {
            if (Progress.CompareTo(data) < 0)
            {
                return 0.0f;
            }

            return GetLevelScore(data.map, data.quest, data.level);
        }

        float GetLevelScore(int map, int quest, int puzzle)
        {
            return Scores[map][quest][puzzle];
        }

        LevelData CalculateProgress()
        {
            if (Scores.Count == 0)
            {
                // An empty score list yields map 0, quest 0, level -1, since no level has a score
                // yet.
                return new LevelData(0, 0, -1, string.Empty);
            }

            // Only the final entries are read. For example, scores [[[3,2]],[[1],[4,5,6]]] give
            // map 1, quest 1, level 2.
            int mapId = Scores.Count - 1;
            int questId = Scores[mapId].Count - 1;
            int levelId = Scores[mapId][questId].Count - 1;

            return new LevelData() { map = mapId, quest = questId, level = levelId };
        }

        public float GetLevelAverage(int map, int quest)
        {
            if (Progress.CompareTo(new LevelData(map, quest, 0, string.Empty)) < 0)
            {
                return 0.0f;
            }

            float sum = 0;
            for (int i = 0; i < Scores[map][quest].Count; i++)
            {
                sum += Scores[map][quest][i];
            }

            // Example: scores 3, 2 and 1 average 2. An empty level list divides 0 by 0 and gives
            // NaN.
            return sum / Scores[map][quest].Count;
        }
    }
}
