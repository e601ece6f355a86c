/*
 * Holds a player's saved progress: boosters, hints, lives, spin tokens, per-map score, star and
 * attempt tables, quest-page tables, roadblock and quest counters, and several timestamps. Each
 * setter for an int or DateTime adds one to Changes, whatever the value, and
 * User.FetchChangesCount sums that count with the other parts. No list-valued setter counts, and
 * neither do edits made inside a list. Populate fills the object from a ServerData.GameState and
 * returns it. Progress derives the player's position from the deepest filled entry of Scores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParseModule.LocalData
{
	[Serializable]
	public class GameState
	{
		[SerializeField]
		private int _revealLocationBooster;
		[SerializeField]
		private int _hints;
		[SerializeField]
		private int _lives;
		[SerializeField]
		private int _maxLives;
		[SerializeField]
		private int _spinTokens;
		[SerializeField]
		private int _movesBoost;
		/// <summary>
		/// Indexed by map, then quest, then level. CalculateProgress walks this table to find the
		/// player's position.
		/// </summary>
		[SerializeField]
		private List<List<List<float>>> _scores;
		[SerializeField]
		private List<List<List<int>>> _stars;
		[SerializeField]
		private List<List<List<int>>> _attempts;
		[SerializeField]
		private List<List<int>> _qpStars;
		[SerializeField]
		private List<List<int>> _qpAttempts;
		[SerializeField]
		private List<List<int>> _qpMoves;
		[SerializeField]
		private DateTime _gateTimer;
		[SerializeField]
		private int _roadblocksCompleted;
		[SerializeField]
		private List<string> _rbFriendIDs;
		[SerializeField]
		private DateTime _rbQuestCompletedTime;
		[SerializeField]
		private int _rbQuestsCompleted;
		[SerializeField]
		private DateTime _lastCompletedLevel;
		[SerializeField]
		private int _introducedAnimals;
		[SerializeField]
		private List<int> _selectedAnimals;
		[SerializeField]
		private int _lastDailyChestIndex;

		/// <summary>
		/// Number of counted setter calls since the owning User last reset it. It is serialised
		/// along with the data.
		/// </summary>
		[SerializeField]
		private int _changes;

		public GameState()
		{ }

		public int RevealLocationBooster
		{
			get { return _revealLocationBooster; }
			set
			{
				// The increment happens even when value equals the current one, so re-assigning a
				// value still counts as a change.
				Changes++;
				_revealLocationBooster = value;
			}
		}

		public int Hints
		{
			get { return _hints; }
			set
			{
				Changes++;
				_hints = value;
			}
		}

		public int Lives
		{
			get { return _lives; }
			set
			{
				Changes++;
				_lives = value;
			}
		}

		public int MaxLives
		{
			get { return _maxLives; }
			set
			{
				Changes++;
				_maxLives = value;
			}
		}

		public int SpinTokens
		{
			get { return _spinTokens; }
			set
			{
				Changes++;
				_spinTokens = value;
			}
		}

		public int MovesBoost
		{
			get { return _movesBoost; }
			set
			{
				Changes++;
				_movesBoost = value;
			}
		}

		public List<List<List<float>>> Scores
		{
			get { return _scores; }
			set
			{
				// This setter does not touch Changes, and neither do the other list setters.
				_scores = value;
			}
		}

		public List<List<List<int>>> Stars
		{
			get { return _stars; }
			set
			{
				_stars = value;
			}
		}

		public List<List<List<int>>> Attempts
		{
			get { return _attempts; }
			set
			{
				_attempts = value;
			}
		}

		public List<List<int>> QpStars {
			get {
				// Creates and stores an empty list on first read, so the getter never returns
				// null, even after null has been assigned.
				return _qpStars ?? (_qpStars = new List<List<int>>());
			}
			set {
				_qpStars = value;
			}
		}

		public List<List<int>> QpAttempts {
			get {
				return _qpAttempts ?? (_qpAttempts = new List<List<int>>());
			}
			set {
				_qpAttempts = value;
			}
		}

		public List<List<int>> QpMoves {
			get {
				return _qpMoves ?? (_qpMoves = new List<List<int>>());
			}
			set {
				_qpMoves = value;
			}
		}

		public DateTime GateTimer
		{
			get { return _gateTimer; }
			set
			{
				Changes++;
				_gateTimer = value;
			}
		}

		public int RoadblocksCompleted
		{
			get { return _roadblocksCompleted; }
			set
			{
				Changes++;
				_roadblocksCompleted = value;
			}
		}

		public List<string> RbFriendIDs
		{
			get { return _rbFriendIDs; }
			set
			{
				_rbFriendIDs = value;
			}
		}

		public DateTime RbQuestCompletedTime
		{
			get { return _rbQuestCompletedTime; }
			set
			{
				Changes++;
				_rbQuestCompletedTime = value;
			}
		}

		public int RbQuestsCompleted
		{
			get { return _rbQuestsCompleted; }
			set
			{
				Changes++;
				_rbQuestsCompleted = value;
			}
		}

		public DateTime LastCompletedLevel
		{
			get { return _lastCompletedLevel; }
			set
			{
				Changes++;
				_lastCompletedLevel = value;
			}
		}

		public int IntroducedAnimals
		{
			get { return _introducedAnimals; }
			set
			{
				Changes++;
				_introducedAnimals = value;
			}
		}

		public List<int> SelectedAnimals
		{
			// When unset, this takes a new copy of Constants.INITIAL_SELECTED_ANIMALS, so edits to
			// the result leave the constant unchanged.
			get { return _selectedAnimals ?? (_selectedAnimals = new List<int>(Constants.INITIAL_SELECTED_ANIMALS)); }
			set { _selectedAnimals = value; }
		}

		public int LastDailyChestIndex
		{
			get { return _lastDailyChestIndex; }
			set
			{
				Changes++;
				_lastDailyChestIndex = value;
			}
		}

		/// <summary>
		/// Recomputed by CalculateProgress on every read; nothing is cached.
		/// </summary>
		public LevelData Progress
		{
			get { return CalculateProgress(); }
		}

		public int Changes
		{
			get
			{
				return _changes;
			}
			set
			{
				_changes = value;
			}
		}

		/// <summary>
		/// Reads Scores.Count directly, so Scores must already be set, as Populate does, before
		/// Progress is read.
		/// </summary>
		private LevelData CalculateProgress ()
		{
			if (Scores.Count == 0)
			{
				return new LevelData(0,0,-1,string.Empty);
			}

			// Takes the last map, its last quest and that quest's last level. For example, 2 maps
			// whose last holds 3 quests, the last with 4 levels, gives map 1, quest 2, level 3. A
			// last map with no quest yet holds no progress, so the map before it is taken; an
			// empty quest list gives a level index of -1.
			int mapIndex = Scores.Count - 1;
			while (mapIndex > 0 && Scores[mapIndex].Count == 0) mapIndex--;
			// Reached only when every map is empty: the loop stops at map 0 without checking it,
			// so that case is caught here and gets the same default result as having no maps.
			if (Scores[mapIndex].Count == 0)
			{
				return new LevelData(0,0,-1,string.Empty);
			}
			int questIndex = Scores[mapIndex].Count - 1,
			levelIndex = Scores[mapIndex][questIndex].Count - 1;
			return new LevelData(){map = mapIndex, quest = questIndex, level = levelIndex};
		}
			
		/// <summary>
		/// Overwrites the state in place and returns this. The 13 counted setters called here each
		/// add one, so a call raises Changes by 13 on top of its earlier value. Calling
		/// ResetChangesCount on the owning User clears it.
		/// </summary>
		public GameState Populate(ServerData.GameState serverGameState)
		{
			RevealLocationBooster = serverGameState.RevealLocationBooster;
			Hints = serverGameState.Hints;
			Lives = serverGameState.Lives;
			MaxLives = serverGameState.MaxLives;
			SpinTokens = serverGameState.SpinTokens;
			MovesBoost = serverGameState.MovesBoost;
			// A null server table becomes an empty list, which lets CalculateProgress read
			// Scores.Count afterwards. Non-null tables are converted to typed nested lists by
			// CastNestedILists.
			Scores = (serverGameState.Scores != null) ? serverGameState.Scores.CastNestedILists<float>() : new List<List<List<float>>>();
			Stars = (serverGameState.Stars != null) ? serverGameState.Stars.CastNestedILists<int>() : new List<List<List<int>>>();
			Attempts = (serverGameState.Attempts != null) ? serverGameState.Attempts.CastNestedILists<int>() : new List<List<List<int>>>();
			QpStars = (serverGameState.QpStars != null) ? serverGameState.QpStars.CastNestedILists<int>() : new List<List<int>>();
			QpAttempts = (serverGameState.QpAttempts != null) ? serverGameState.QpAttempts.CastNestedILists<int>() : new List<List<int>>();
			QpMoves = (serverGameState.QpMoves != null) ? serverGameState.QpMoves.CastNestedILists<int>() : new List<List<int>>();
			GateTimer = serverGameState.GateTimer;
			RoadblocksCompleted = serverGameState.RoadblocksCompleted;
			RbQuestsCompleted = serverGameState.RbQuestsCompleted;
			RbFriendIDs = (serverGameState.RbFriendIDs != null) ? new List<string>(serverGameState.RbFriendIDs) : new List<string>();
			RbQuestCompletedTime = serverGameState.RbQuestCompletedTime;
			LastCompletedLevel = serverGameState.LastCompletedLevel;
			IntroducedAnimals = serverGameState.IntroducedAnimals;
			// A null server list falls back to a fresh copy of Constants.INITIAL_SELECTED_ANIMALS,
			// the same default the getter uses.
			SelectedAnimals = (serverGameState.SelectedAnimals != null) ? new List<int>(serverGameState.SelectedAnimals) : new List<int>(Constants.INITIAL_SELECTED_ANIMALS);
			LastDailyChestIndex = serverGameState.LastDailyChestIndex;
			return this;
		}
	}
}
