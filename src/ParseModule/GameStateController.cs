/*
 * Keeps the local player's progress in UserController.LocalUser.GameState and asks the server
 * about friends. Scores, stars and attempts live in nested lists indexed [map][quest][level], and
 * the Qp lists are indexed [pack][level]. Setters grow these lists on demand before writing, and
 * readers either bounds-check or rely on progress having reached the slot. Most setters write a
 * value, bump GameState.Changes and pass the caller's callback to UserController.Save. When
 * nothing changes, they call the callback themselves, so callers get it either way. Friend lookups
 * build a keyword dictionary for Server.CloudCall and hand the payload to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace ParseModule {

	public static class GameStateController {

		/// <summary>
		/// Each value has its own case in UpdateVirtualGoods.
		/// </summary>
		public enum VirtualGoodType {RevealLocation, Hint, MovesPercent, SpinToken, UnlimitedLives, Life, RefillLives, Extra3Lives };
		
		//Actions
		public static Action OnRoadblockBought;
		/// <summary>
		/// Raised by UpdateFriendIDs after a new ID is added and before the save starts.
		/// </summary>
		public static Action OnRoadBlockFriendsUpdated;
		public delegate void TokensUpdate(int tokens);
		/// <summary>
		/// Raised by UpdateVirtualGoods with the new SpinTokens total after a token change; it is
		/// null-checked there because it may have no subscribers.
		/// </summary>
		public static event TokensUpdate TokensUpdateEvent;
		
		//Accessors
		public static LocalData.GameState GameState { get { return UserController.LocalUser.GameState; } }
		
		//Retrieve friends' individual puzzle scores
		public static void RetrieveFriendScore(string socialNetworkId, LevelData data, Action<float> callback) {
			// Class, Key and Value name the user record whose socialNetworkId matches, and the
			// map, quest and puzzle ids of data are sent alongside to name the puzzle.
			IDictionary<string, object> kwargs = new Dictionary<string, object>() {
				{"Class","User"},
				{"Key","socialNetworkId"},
				{"Value",socialNetworkId},
				{"MapId",data.map},
				{"QuestId",data.quest},
				{"PuzzleId",data.level}
			};
			// The callback gets result.payload as delivered, without looking at
			// result.isSuccessful.
			Server.CloudCall("fetchUserScore", kwargs, (ServerResult<float> result) => {
				callback(result.payload);
			});
		}
		public static void RetrieveFriendScores(List<string> socialNetworkIds, List<int> mapIds, Action<List<List<List<List<float>>>>> callback) {
			// Uses the same lookup keys as the single-friend version, but Value carries the whole
			// list of IDs and MapIds lists the maps to cover.
			IDictionary<string, object> kwargs = new Dictionary<string, object>() {
				{"Class","User"},
				{"Key","socialNetworkId"},
				{"Value",socialNetworkIds},
				{"MapIds",mapIds}
			};
			Server.CloudCall("fetchFriendScores", kwargs, (ServerResult<IList<IList<IList<IList<float>>>>> result) => {
				// The server returns ILists nested four levels deep; CastNestedILists converts
				// them into the List nesting the callback type requires.
				callback(result.payload.CastNestedILists<float>());
			});
		}
		
		//Retrieve friends' progress
		public static void RetrieveFriendProgress(string socialNetworkId, Action<int> callback) {
			IDictionary<string, object> kwargs = new Dictionary<string, object>() {
				{"Class","User"},
				{"Key","socialNetworkId"},
				{"Value",socialNetworkId}
			};
			Server.CloudCall("fetchUserProgress", kwargs, (ServerResult<int> result) => {
				callback(result.payload);
			});
		}
		/// <summary>
		/// Overload for several friends: the same keys, with Value holding the list of IDs.
		/// </summary>
		public static void RetrieveFriendProgress(List<string> socialNetworkIds, Action<IList<int>> callback) {
			IDictionary<string, object> kwargs = new Dictionary<string, object>() {
				{"Class","User"},
				{"Key","socialNetworkId"},
				{"Value",socialNetworkIds}
			};
			Server.CloudCall("fetchUsersProgress", kwargs, (ServerResult<IList<int>> result) => {
				callback(result.payload);
			});
		}
		
		//Retrieve current progress
		public static LevelData RetrieveUserProgress() {
			return GameState.Progress;
		}

		/// <summary>
		/// True only when CompletedLevels finds no level with a positive score.
		/// </summary>
		public static bool IsFreshAccount() {
			if(CompletedLevels() != 0) return false;
			else return true;
		}
		
		//Retrieve score of a puzzle
		public static float RetrieveUserScore(LevelData level) {
			// Slots beyond the player's progress read as 0 without touching Scores; at or before
			// progress the slot is indexed directly, with no bounds check.
			if(GameState.Progress.CompareTo(level) < 0) return 0;
			return GameState.Scores[level.map][level.quest][level.level];
		}

		//Retrieve average progress for a quest
		public static int RetrieveUserAverageScore(int mapId, int questId) {
			// Returns 0 when progress compares below LevelData(mapId, questId).
			if(GameState.Progress.CompareTo(new LevelData(mapId, questId)) < 0) return 0;
			float sumScore = 0f;	
			int puzzleAmt = MapConstants.PuzzleAmount(mapId, questId);
			for(int i=0; i<puzzleAmt; i++) {
				sumScore += RetrieveUserScore(new LevelData(mapId, questId, i, string.Empty));
			}
			// Example: four puzzles scored 1, 2, 0 and 0 give 3/4 = 0.75, which Mathf.RoundToInt
			// turns into 1.
			return Mathf.RoundToInt(sumScore/puzzleAmt);
		}

		//Retrieve number of maps unlocked
		public static int RetrieveUserScoreCount() {
			// Counts only the outer per-map lists.
			return GameState.Scores.Count;
		}
		
		//Update a user's score on a particular puzzle
		public static void UpdateUserScore(LevelData data, float score, Action callback = null) {
			//Check if there's a corresponding map
			if(data.map >= GameState.Scores.Count) GameState.Scores.Add(new List<List<float>>());
			//Check if there's a corresponding quest
			if(data.quest >= GameState.Scores[data.map].Count) {
				// A new quest list is pre-filled with one zero per puzzle, so the level can be
				// indexed directly and unplayed puzzles read as 0.
				List<float> questScores = new List<float>();
				for(int k=0; k<MapConstants.PuzzleAmount(data.map, data.quest); k++) questScores.Add(0f);
				GameState.Scores[data.map].Add(questScores);
			}
			//Check if the current score is better than the saved one
			if(score > RetrieveUserScore(data)) {
				// Only a better score is written and saved; a lower or equal one skips the save
				// but still runs the callback below.
				UpdateExistingScore(data.map, data.quest, data.level, score, callback);
			}
			else
				if (callback!=null) callback();
		}
		
		//Update score in the PC object
		static void UpdateExistingScore(int mapId, int questId, int levelId, float score, Action callback = null) {
			// Expects the lists to already hold this slot; UpdateUserScore grows them before
			// calling here.
			GameState.Scores[mapId][questId][levelId] = score;
			GameState.Changes++;
			UserController.Save(callback);
		}
		
		//Retrieve stars achieved in a puzzle
		public static int RetrieveUserStarCount(LevelData data) {
			// Unlike RetrieveUserScore, this bounds-checks each level of the nesting, so any slot
			// never written reads as 0.
			if(data.map >= GameState.Stars.Count ||
				data.quest >= GameState.Stars[data.map].Count ||
				data.level >= GameState.Stars[data.map][data.quest].Count) return 0;
			return GameState.Stars[data.map][data.quest][data.level];
		}
		
		//Retrieve average stars per puzzle in a quest
		public static int RetrieveUserAverageStarCount(int mapId, int questId) {
			if(mapId >= GameState.Stars.Count ||
				questId >= GameState.Stars[mapId].Count) return 0;
			int sumStars = 0;
			int puzzleAmt = MapConstants.PuzzleAmount(mapId, questId);
			for(int i=0; i<puzzleAmt; i++) {
				sumStars += RetrieveUserStarCount(new LevelData(mapId, questId, i, string.Empty));
			}
			// Integer division truncates: stars 3, 2, 0 and 0 over four puzzles give 5/4 = 1.
			return sumStars / puzzleAmt;
		}

		//Retrieve total stars achieved
		public static int RetrieveUserTotalStarCount() {
			// Sums every stored star across all maps, quests and levels; an empty Stars list gives
			// 0.
			int stars = 0;
			for(int i=0; i<GameState.Stars.Count; i++) {
				for(int k=0; k<GameState.Stars[i].Count; k++) {
					for(int l=0; l<GameState.Stars[i][k].Count; l++) {
						stars += GameState.Stars[i][k][l];
					}
				}
			}
			return stars;
		}
		
		//Update a user's star count on a particular puzzle
		public static void UpdateUserStarCount(int mapId, int questId, int levelId, int stars, Action callback = null) {
			//Check if there's a corresponding map
			if(mapId >= GameState.Stars.Count) GameState.Stars.Add(new List<List<int>>());
			//Check if there's a corresponding quest
			if(questId >= GameState.Stars[mapId].Count) {
				// Builds the same zero-filled quest list as UpdateUserScore, so the comparison
				// below reads 0 for unplayed puzzles.
				List<int> questStars = new List<int>();
				for(int k=0; k<MapConstants.PuzzleAmount(mapId, questId); k++) questStars.Add(0);
				GameState.Stars[mapId].Add(questStars);
			}
			//Check if the current star count is better than the saved one
			if(stars > GameState.Stars[mapId][questId][levelId]) UpdateExistingStarCount(mapId, questId, levelId, stars, callback);
			else
				if (callback!=null) callback();
		}
		
		//Update star in the PC object
		static void UpdateExistingStarCount(int mapId, int questId, int levelId, int stars, Action callback = null) {
			GameState.Stars[mapId][questId][levelId] = stars;
			GameState.Changes++;
			UserController.Save(callback);
		}

		public static void UpdateQpStarCount(int pack, int level, int starCount, Action callback = null) {
			// When pack is out of range, pack+1 empty lists are appended whatever the current
			// count, then slot pack is replaced with a fresh list; from an empty QpStars with pack
			// 2 this leaves three empty lists.
			if(pack >= GameState.QpStars.Count){
				for (int i=0; i<=pack; i++) {
					GameState.QpStars.Add(new List<int>());
				}
				GameState.QpStars[pack] = new List<int>();
			}
			if (level >= GameState.QpStars[pack].Count) {
				// Pads the pack's list with zeros up to and including level: an empty list with
				// level 4 becomes five zeros.
				for (int l = GameState.QpStars[pack].Count; l<=level; l++) {
					GameState.QpStars[pack].Add(0);
				}
			}
			// A higher star count wins; an equal or lower count only runs the callback.
			if(starCount > GameState.QpStars[pack][level]) {
				GameState.QpStars[pack][level] = starCount;
				GameState.Changes++;
				UserController.Save(callback);
			} else if (callback!=null) callback();
		}

		public static int GetQpStarCount(int pack, int level) {
			int starCount = 0;
			// An out-of-range pack or level reads as 0 instead of throwing.
			if(pack < GameState.QpStars.Count && level < GameState.QpStars[pack].Count) starCount = GameState.QpStars[pack][level];
			return starCount;
		}
		public static int GetTotalQpStarCount() {
			int starCount = 0;
			// Sums every pack list, padding zeros included.
			for(int i=0; i<GameState.QpStars.Count; i++) {
				for(int j=0; j<GameState.QpStars[i].Count; j++) {
					starCount+= GameState.QpStars[i][j];
				}
			}
			return starCount;
		}
		
		//Update a user's attempt count on a particular level
		public static void UpdateLevelAttempts(LevelData data, Action callback = null) {
			if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
				Debug.Log("GameStateController() : Updating level attempts for "+data);
			}
			//Check if there's a corresponding map
			if(data.map >= GameState.Attempts.Count) GameState.Attempts.Add(new List<List<int>>());
			//Check if there's a corresponding quest
			if(data.quest >= GameState.Attempts[data.map].Count) {
				List<int> questAttempts = new List<int>();
				for(int k=0; k<MapConstants.PuzzleAmount(data.map, data.quest); k++) questAttempts.Add(0);
				GameState.Attempts[data.map].Add(questAttempts);
			}
			// This check runs before the increment, so the initial-attempt analytics event fires
			// only while the stored count is still 0, and it passes GridLoader.levelLoaded + 1
			// rather than anything from data.
			if(GameState.Attempts[data.map][data.quest][data.level] == 0) {
				AnalyticsEventHandler.initialLevelAttempt.FireEvent(GridLoader.levelLoaded+1);
			} 
			// Every call adds one attempt and saves; unlike the score and star setters, there is
			// no better-value test.
			GameState.Attempts[data.map][data.quest][data.level]+= 1;
			GameState.Changes++;
			UserController.Save(callback);
		}
		
		public static void UpdateQpAttempts(int pack, int level, Action callback = null) {
			if(Log.Validate(Log.Type.Server, Log.Verbosity.Info)) {
				Debug.Log("GameStateController() : Updating level attempts for ["+pack+"]["+level+"]");
			}
			// Grows QpAttempts the same way UpdateQpStarCount grows QpStars.
			if(pack >= GameState.QpAttempts.Count){
				for (int i=0; i<=pack; i++) {
					GameState.QpAttempts.Add(new List<int>());
				}
				GameState.QpAttempts[pack] = new List<int>();
			}
			if (level >= GameState.QpAttempts[pack].Count) {
				for (int l = GameState.QpAttempts[pack].Count; l<=level; l++) {
					GameState.QpAttempts[pack].Add(0);
				}
			}

			GameState.QpAttempts[pack][level]+= 1;
			GameState.Changes++;
			UserController.Save(callback);
		}

		public static int GetQpAttemptsCount(int pack, int level) {
			int attemptCount = 0;
			// An out-of-range slot reads as 0 attempts.
			if(pack < GameState.QpAttempts.Count && level < GameState.QpAttempts[pack].Count) attemptCount = GameState.QpAttempts[pack][level];
			return attemptCount;
		}

		//Update a user's moves count on a particular level
		public static void UpdateQpMovesCount(int pack, int level, int movesCount, Action callback = null) {

			if(pack >= GameState.QpMoves.Count){
				for (int i=0; i<=pack; i++) {
					GameState.QpMoves.Add(new List<int>());
				}
				GameState.QpMoves[pack] = new List<int>();
			}
			if (level >= GameState.QpMoves[pack].Count) {
				for (int l = GameState.QpMoves[pack].Count; l<=level; l++) {
					GameState.QpMoves[pack].Add(0);
				}
			}
			// Fewer moves is better and 0 marks an empty slot: with 0 stored, 12 moves is saved; a
			// later 10 replaces it, while 14 only runs the callback.
			if((GameState.QpMoves[pack][level] == 0 && movesCount > 0) || (movesCount < GameState.QpMoves[pack][level])) {
				GameState.QpMoves[pack][level] = movesCount;
				GameState.Changes++;
				UserController.Save(callback);
			} else
				if (callback!=null) callback();
		}

		public static int GetQpMovesCount(int pack, int level) {
			int movesCount = 0;
			// An out-of-range slot reads as 0 moves.
			if(pack < GameState.QpMoves.Count && level < GameState.QpMoves[pack].Count) movesCount = GameState.QpMoves[pack][level];
			return movesCount;
		}
		
		//Update a user's virtual goods when they're added or used
		public static void UpdateVirtualGoods(VirtualGoodType virtualGood, int amount = 0, Action callback = null) {
			// Amount matters only for RevealLocation, Hint, SpinToken and Life, where a negative
			// amount lowers the count. MovesPercent sets MovesBoost to 1, UnlimitedLives starts a
			// two-hour timeout, and RefillLives and Extra3Lives ignore the amount.
			switch(virtualGood) {
			case VirtualGoodType.RevealLocation:
				GameState.RevealLocationBooster += amount;
				break;
			case VirtualGoodType.Hint:
				GameState.Hints += amount;
				break;
			case VirtualGoodType.MovesPercent:
				GameState.MovesBoost = 1;
				break;
			case VirtualGoodType.SpinToken:
				GameState.SpinTokens += amount;
				if(TokensUpdateEvent != null)
					TokensUpdateEvent(GameState.SpinTokens);
				break;
			case VirtualGoodType.UnlimitedLives:
				LifeTracker.SetUnlimitedTimeOut(new TimeSpan(2,0,0)); //two hours
				break;
			case VirtualGoodType.RefillLives:
				LifeTracker.Instance.RefillLives();
				break;
			case VirtualGoodType.Extra3Lives:
				GameState.MaxLives +=3;
				break;
			case VirtualGoodType.Life:
				GameState.Lives += amount;
				// Life changes both the saved Lives count and the LifeTracker instance by the same
				// amount.
				LifeTracker.Instance.AddLife(amount);
				break;
			}
			// Changes is bumped and a save started after every case.
			GameState.Changes++;
			UserController.Save(callback);
		}
		
		//Update a user's selected animals
		public static void UpdateSelectedAnimals(List<int> newSelection, Action callback = null) {
			// Stores the caller's list reference itself, so later edits to newSelection also
			// change GameState.
			GameState.SelectedAnimals = newSelection;
			GameState.Changes++;
			UserController.Save(callback);
		}

		public static void SetGateTimer(bool saveToServer = false, Action callback = null){
			// Stamps the current UTC time; saveToServer is forwarded as Save's second argument and
			// is false by default.
			GameState.GateTimer = DateTime.UtcNow;
			UserController.Save(callback, saveToServer);
		}
		
		public static DateTime GetGateTimer(){
			return GameState.GateTimer;
		}
		
		//Update a user's roadblock progress
		public static void UpdateCompletedRoadblocks(Action callback = null) {
			// The callback runs before the achievement check, which receives the new total.
			GameState.RoadblocksCompleted++;
			if(callback!=null) callback();
			AchievementTriggers.UnlockSafePassage(GameState.RoadblocksCompleted);
		}
		
		//Clear a user's roadblock progress
		public static void ClearRoadblockProgress(Action callback = null) {
			// Resets the quest count and the roadblock friend ID list together.
			GameState.RbQuestsCompleted = 0;
			GameState.RbFriendIDs = new List<string>();
			UserController.Save(callback, true); //Save the server as roadblocks may have been completed
		}
		
		public static void UpdateFriendIDs(string newFriendId, Action callback = null) {
			//If the ID of a friend to be added is different from the current and Quest IDs
			if(newFriendId == "Quest" || !GameState.RbFriendIDs.Contains(newFriendId)) {
				// Ordinary IDs are added once, but the literal "Quest" is appended on every call,
				// so it can appear many times in RbFriendIDs.
				GameState.RbFriendIDs.Add(newFriendId);
				GameState.Changes++;
				if(OnRoadBlockFriendsUpdated != null) OnRoadBlockFriendsUpdated();
				UserController.Save(callback);
			}
			else
				if (callback!=null) callback();
		}
		
		public static void UpdateQuestCompletedTime(Action callback = null) {
			GameState.RbQuestCompletedTime = DateTime.UtcNow;
			UserController.Save(callback);
		}
		
		//Update a user's roadblock progress
		public static void UpdateCompletedQuests(Action callback = null) {
			GameState.RbQuestsCompleted++;
			UserController.Save(callback);
		}
		
		//Update the last chest index
		public static void SetLastDailyChestIndex(int newIndex, Action callback = null) {
			GameState.LastDailyChestIndex = newIndex;
			UserController.Save(callback);
		}
		
		
		public static bool CompletedLevelSet() {
			// Returns false while StorageMediator.Progress equals LevelData(0,0,-1). Otherwise the
			// quest at GameState.Progress counts as complete only if none of its scores is 0.
			if(StorageMediator.Progress.CompareTo(new LevelData(0,0,-1,string.Empty)) == 0) return false;
			List<float> questScores = GameState.Scores[GameState.Progress.map][GameState.Progress.quest];
			for(int k=0; k<questScores.Count; k++) {
				if(questScores[k] == 0) return false;
			}
			return true;
		}
		
		public static int CompletedLevels() {
			// Counts levels with a positive score in every quest played, not only the quest of the
			// current progress; IsFreshAccount relies on this.
			if(StorageMediator.Progress.CompareTo(new LevelData(0,0,-1,string.Empty)) == 0) return 0;
			int completedLevels = 0;
			foreach(List<List<float>> mapScores in GameState.Scores) {
				foreach(List<float> questScores in mapScores) {
					for(int k=0; k<questScores.Count; k++) {
						if(questScores[k] > 0) completedLevels++;
					}
				}
			}
			return completedLevels;
		}
		
		public static LevelData NextIncompleteLevel(LevelData data) {
			int current_puzzle = data.level;
			int num_puzzles = MapConstants.PuzzleAmount(data.map, data.quest);
			// Searches forward from data.level, wrapping around and skipping the starting puzzle.
			// With five puzzles at level 3 it tries 4, 0, 1 and 2; if all are scored it returns
			// level 2, the last one tried. With one puzzle or fewer the loop never runs and data
			// comes back unchanged.
			for (int i = 1; i < num_puzzles; i++) {
				int next_index = (current_puzzle + i) % num_puzzles;
				// RetrieveUserScore reads the level from data, so data.level is rewritten before
				// each check.
				data.level = next_index;
				if (RetrieveUserScore (data) == 0)
						return data;				
			}
			return data;
		}
		
		public static bool CompletedQuest(int map, int quest) {
			// False when progress is before level 0 of this quest; a score of 0 or below marks the
			// quest incomplete, and an empty score list counts as complete.
			if(StorageMediator.Progress.CompareTo(new LevelData(map,quest,0,string.Empty)) < 0) return false;
			List<float> questScores = GameState.Scores[map][quest];
			for(int k=0; k<questScores.Count; k++) {
				if(questScores[k] <= 0) return false;
			}
			return true;
		}
		
		public static bool IsOnRoadblock() {
			LevelData progress = StorageMediator.UnlockedProgress;
			// The player counts as on a roadblock when the unlocked quest index equals
			// MapConstants.QuestAmount for that map.
			if(progress.quest == MapConstants.QuestAmount(progress.map)) return true;
			return false;
		}
	}
}
