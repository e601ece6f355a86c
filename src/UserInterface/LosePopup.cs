/*
 * Lose popup that keeps the level it was opened for, so MapReturn loads the map state and
 * RestartLevel starts a new game state for that same level.
 */
using UnityEngine;
using UserInterface.System;

namespace UserInterface
{
	public class LosePopup : Popup
	{
		private LevelData _levelData;

		public LosePopup(LevelData data)
		{
			_levelData = data;
		}

		#region implemented abstract members of Popup
		
		protected override string UiToLoad
		{
			get
			{
				return "LosePopup";
			}
		}
		
		#endregion
		
		public void MapReturn()
		{
			StateMachine.LoadNewState(new MapState(_levelData, false));
		}
		
		public void RestartLevel()
		{
			StateMachine.LoadNewState(new GameState(_levelData));
		}
		
	}
}
