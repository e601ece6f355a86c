/*
 * Decides when to award achievements, hands each award to AchievementList and then fires an
 * analytics event. Public entry points take a count, a time or an id, or read totals from
 * GameState.Scores, which lists per-level scores by map, then quest, then level. Callers first ask
 * CheckUnlockStatus whether an achievement is already earned, and UnlockAchievement asks again, so
 * an earned achievement is not sent twice. While the player is signed out of the game service,
 * both helpers treat everything as unlocked, so no call has any effect.
 */
using UnityEngine;

public class AchievementTriggers : MonoBehaviour
{
    /// <summary>
    /// Tests only the lowest tier not yet earned, then returns even if that tier's threshold is
    /// unmet. With 600 completed levels and nothing earned, one call awards only One Small Step;
    /// later calls move up one tier each, and Progression Raiding stays locked below 750.
    /// </summary>
    public static void LevelCountCheck()
    {
        if(!CheckUnlockStatus("One Small Step"))
        {
            UnlockOneSmallStep();
            return;
        }

        if (!CheckUnlockStatus("The Horizon, Bring It To Me"))
        {
            UnlockBringMeTheHorizon();
            return;
        }

        if (!CheckUnlockStatus("Progression Raiding"))
        {
            UnlockProgressionRaiding();
            return;
        }
    }

    /// <summary>
    /// Unlike LevelCountCheck, the first tier does not return. One call with 50 completed quests
    /// can therefore award both A Journey Begins and Journeyman.
    /// </summary>
    public static void QuestCountCheck()
    {
        if(!CheckUnlockStatus("A Journey Begins"))
        {
            UnlockAJourneyBegins();
        }

        if(!CheckUnlockStatus("Journeyman"))
        {
            UnlockJourneyman();
            return;
        }
    }
    
    static void UnlockAJourneyBegins()
    {
        if(GetCompletedQuests() >= 1)
        {
            UnlockAchievement("A Journey Begins", 100);
        }
    }

    static void UnlockJourneyman()
    {
        if(GetCompletedQuests() >= 50)
        {
            UnlockAchievement("Journeyman", 100);
        }
    }

    public static void UnlockQuickmas()
    {
        if (!CheckUnlockStatus("It's Quickmas Time!"))
        {
            UnlockAchievement("It's Quickmas Time!", 100);
        }
    }

    /// <summary>
    /// A quest counts only if every one of its level scores is above zero. A quest with no level
    /// entries keeps isCompleted true and also counts. Example: one map holding quests [5,0] and
    /// [3,1] gives 1.
    /// </summary>
    public static int GetCompletedQuests()
    {
        int completedQuests = 0;
        var scoreListListList = ParseModule.GameStateController.GameState.Scores;
        for (int mapIndex = 0; mapIndex < scoreListListList.Count; mapIndex++)
        {
            var scoreListList = scoreListListList[mapIndex];
            for (int questIndex = 0; questIndex < scoreListList.Count; questIndex++)
            {
                var scoreList = scoreListList[questIndex];
                bool isCompleted = true;
                for (int levelIndex = 0; levelIndex < scoreList.Count; levelIndex++)
                {
                    if (scoreList[levelIndex] <= 0.0f) isCompleted = false;
                }
                if (isCompleted) completedQuests++;
            }
        }
        return completedQuests;
    }

    /// <summary>
    /// Counts each individual level with a positive score across all maps and quests. For quests
    /// [5,0] and [3,1] this returns 3.
    /// </summary>
    static int GetCompletedLevels()
    {
        int completedLevels = 0;
        var scoreListListList = ParseModule.GameStateController.GameState.Scores;
        for (int mapIndex = 0; mapIndex < scoreListListList.Count; mapIndex++)
        {
            var scoreListList = scoreListListList[mapIndex];
            for (int questIndex = 0; questIndex < scoreListList.Count; questIndex++)
            {
                var scoreList = scoreListList[questIndex];
                for (int levelIndex = 0; levelIndex < scoreList.Count; levelIndex++)
                {
                    if (scoreList[levelIndex] > 0.0f) completedLevels++;
                }
            }
        }
        return completedLevels;
    }

    static void UnlockOneSmallStep()
    {
        if(GetCompletedLevels() >= 50)
        {
            UnlockAchievement("One Small Step", 100);
        }
    }

    static void UnlockBringMeTheHorizon()
    {
        if(GetCompletedLevels() >= 500)
        {
            UnlockAchievement("The Horizon, Bring It To Me", 100);
        }
    }

    static void UnlockProgressionRaiding()
    {
        if(GetCompletedLevels() >= 750)
        {
            UnlockAchievement("Progression Raiding", 100);
        }
    }

    /// <summary>
    /// Only the highest threshold reached is tried. 2500 stars tries You're A Star alone and
    /// returns, so this call does not award Shoot For The Stars or Stargazing. Below 200, nothing
    /// happens.
    /// </summary>
    public static void StarCountChecks(int amount)
    {
        if(amount >= 2000)
        {
            UnlockYoureAStar();
            return;
        }

        if(amount >= 1200)
        {
            UnlockShootForTheStars();
            return;
        }

        if(amount >= 200)
        {
            UnlockStargazing();
            return;
        }
    }

    static void UnlockYoureAStar()
    {
        if(!CheckUnlockStatus("You're A Star"))
            UnlockAchievement("You're A Star", 100);
    }

    static void UnlockShootForTheStars()
    {
        if (!CheckUnlockStatus("Shoot For The Stars"))
            UnlockAchievement("Shoot For The Stars", 100);
    }

    static void UnlockStargazing()
    {
        if(!CheckUnlockStatus("Stargazing"))
            UnlockAchievement("Stargazing", 100);
    }

    public static void UnlockQuickThinking(float time)
    {
        // A time of exactly 2.0 still qualifies.
        if (time > 2.0f) return;

        if (!CheckUnlockStatus("Quick Thinking"))
            UnlockAchievement("Quick Thinking", 100);
    }

    /// <summary>
    /// Each call sends a partial amount instead of the default 100 to two achievements, so both
    /// advance by steps rather than unlocking at once.
    /// </summary>
    public static void ProgressHintsUsed()
    {
        if (!CheckUnlockStatus("I See All"))
        {
            UnlockAchievement("I See All", 20);
        }

        if(!CheckUnlockStatus("Crystal Ball"))
        {
            UnlockAchievement("Crystal Ball", 5);
        }
    }

    public static void ProgressThreeStarsEarned()
    {
        if (!CheckUnlockStatus("Completionist"))
        {
            // The amount is 0.2. If it reaches GooglePlayBridge.ReportProgress, any amount below 1
            // becomes an increment of 1.
            UnlockAchievement("Completionist", (1f / 5f));
        }
    }

    public static void ProgressTotemSpin()
    {
        if (!CheckUnlockStatus("You Spin Me Right Round"))
        {
            UnlockAchievement("You Spin Me Right Round", 5);
        }
    }

    public static void UnlockTheProphecy()
    {
        if(!CheckUnlockStatus("The Prophecy") && Puzzle.Instance.CompletedPoints == Puzzle.Instance.RequiredPoints)
        {
            UnlockAchievement("The Prophecy");
        }
    }

    public static void UnlockUDunGoofd()
    {
        // Awards only when a single turn is allowed and the puzzle is exactly one point short of
        // its requirement.
        if(!CheckUnlockStatus("U Dun Goof'd") 
            && Puzzle.Instance.AllowedTurns == 1 
            && Puzzle.Instance.CompletedPoints == Puzzle.Instance.RequiredPoints - 1)
        {
            UnlockAchievement("U Dun Goof'd");
        }
    }

    public static void UnlockAcresOfAcorns(int winAmount)
    {
        if(!CheckUnlockStatus("Acres of Acorns") && winAmount >= 10)
        {
            UnlockAchievement("Acres of Acorns");
        }
    }

    public static void UnlockQualityDocumentation()
    {
        if(!CheckUnlockStatus("Quality Documentation") && BestiaryData.GetUnlockedInCategory(1) >= 9) // category 1: the forests, the plant entries
        {
            UnlockAchievement("Quality Documentation");
        }
    }

    public static void UnlockSafePassage(int roadblocksCompleted)
    {
        // Requires exactly 2, so a count of 3 or more does not qualify.
        if(!CheckUnlockStatus("Safe Passage") && roadblocksCompleted == 2)
        {
            UnlockAchievement("Safe Passage", 100);
        }
    }
   
    public static void UnlockCrossyRoad()
    {
        if(!CheckUnlockStatus("Crossy Roads") && Puzzle.Instance.Bridges >= 4)
        {
            UnlockAchievement("Crossy Roads");
        }
    }

    /// <summary>
    /// This and LifeBringer, RaisingTheBar and NewFavourite have no condition beyond the status
    /// check, so the first signed-in call awards them.
    /// </summary>
    public static void UnlockConnected()
    {
        if(!CheckUnlockStatus("Connected"))
        {
            UnlockAchievement("Connected");
        }
    }

    public static void UnlockLifeBringer()
    {
        if(!CheckUnlockStatus("Lifebringer"))
        {
            UnlockAchievement("Lifebringer");
        }
    }

    public static void UnlockRaisingTheBar()
    {
        if(!CheckUnlockStatus("Raising The Bar"))
        {
            UnlockAchievement("Raising The Bar");
        }
    }

    /// <summary>
    /// Maps skin ids 21 to 29 to one achievement each, and id 22 awards two. Any other id does
    /// nothing.
    /// </summary>
    public static void UnlockAnimaSkin(int id)
    {
        switch(id)
        {
            case 21:
                if(!CheckUnlockStatus("Hare Dye"))
                {
                    UnlockAchievement("Hare Dye");
                }
                break;
            case 22:
                if(!CheckUnlockStatus("Darkness Calls"))
                {
                    UnlockAchievement("Darkness Calls");
                }
                if(!CheckUnlockStatus("Petting Zoo"))
                {
					UnlockAchievement("Petting Zoo");
                }
                break;
            case 23:
                if(!CheckUnlockStatus("Stay Frosty"))
                {
                    UnlockAchievement("Stay Frosty");
                }
                break;
            case 24:
                if(!CheckUnlockStatus("Half A Panda"))
                {
                    UnlockAchievement("Half A Panda");
                }
                break;
            case 25:
                if(!CheckUnlockStatus("Yes It's A Real Thing"))
                {
                    UnlockAchievement("Yes It's A Real Thing");
                }
                break;
            case 26:
                if(!CheckUnlockStatus("Streaker"))
                {
                    UnlockAchievement("Streaker");
                }
                break;
            case 27:
                if(!CheckUnlockStatus("Had A Shower"))
                {
                    UnlockAchievement("Had A Shower");
                }
                break;               
            case 28:
                if(!CheckUnlockStatus("Red In The Face"))
                {
                    UnlockAchievement("Red In The Face");
                }
                break;
            case 29:
                if(!CheckUnlockStatus("What A Hoot"))
                {
                    UnlockAchievement("What A Hoot");
                }
                break;
        }
    }

    public static void UnlockSpecialAnimal(int id)
    {
        // Only ids 18 and 30 award anything.
        switch(id)
        {
            case 18: 
                if(!CheckUnlockStatus("Sparkle Pony"))
                {
                    UnlockAchievement("Sparkle Pony");
                }
                break;
            case 30:
                if(!CheckUnlockStatus("Nose So Bright"))
                {
                    UnlockAchievement("Nose So Bright");
                }
                break;
        }
    }

    public static void UnlockNewFavourite()
    {
        if(!CheckUnlockStatus("New Favourite"))
        {
            UnlockAchievement("New Favourite");
        }
    }

    /// <summary>
    /// Unlocks Achievemebt and then fires event to analytics.
    /// </summary>
    /// <param name="name">Name of achievement.</param>
    /// <param name="amount">Amount of achievement to unlock.</param>
    static void UnlockAchievement(string name, double amount = 100)
    {
        // Signed-out calls stop here, before the achievement list is consulted.
        if(!SocialModule.GameService.Service.IsLoggedIn)
        {
            return;
        }

        var achievement = AchievementList.GetAchievement(name);
        // A null lookup is skipped without notice. The status is checked again by
        // achievement.name, so a caller that skips its own check still cannot send an earned
        // achievement twice.
        if(achievement != null && !CheckUnlockStatus(achievement.name))
        {
            AchievementList.UnlockAchievement(achievement.name, amount);
            // The analytics event carries the name passed in, not achievement.name, and fires only
            // after the unlock call.
            AnalyticsEventHandler.achievementEarned.FireEvent(name);
        }  
    }

    static bool CheckUnlockStatus(string name)
    {
        // Returning true when signed out makes every caller's negated check fail, which suppresses
        // all awards. When signed in, the stored status is read through the id from
        // AchievementList.GetAchievemenId.
        if (!SocialModule.GameService.Service.IsLoggedIn)
        {
            return true;
        }

        bool status = Achievements.GetAchievementStatus(AchievementList.GetAchievemenId(name));

        if( status )
        {
            Debug.Log( "Achievement already complete." );
        }

        return status;
    }
}
