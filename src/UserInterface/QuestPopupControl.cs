/*
 * Quest popup with two modes set by _complete. The complete view plays a sound, checks
 * achievements and saves, and the quest view has one button per level. SetData shows the average
 * stars and score, and in the quest view it fills button stars and grid sizes, then selects the
 * first unfinished level. Selecting a level refreshes the header stars, the score, the play label
 * and the social panel, and life events keep the label current.
 */
using I2.Loc;
using SocialModule;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

namespace UserInterface
{
  public class QuestPopupControl : AnimatedPopupControl
  {
    [Header("Quest Complete Toggle")]
    [SerializeField]
    private bool _complete;

    [Header("Level Info Display")]
    [SerializeField]
    private Text _questIndexDisplay;
    [SerializeField]
    private Text _scoreDisplay;

    [Header("Quest Button Display")]
    [SerializeField]
    private Button[] _questButtons;
    [SerializeField]
    private StarControl[] _questStars;
    [SerializeField]
    private Text[] _questGridSizes;
    [SerializeField]
    private GameObject[] _selectedOverlays;
    [SerializeField]
    private GameObject[] _clearedOverlays;

    [Header("Header Star Display")]
    [SerializeField]
    private StarDisplaySpawn _stars;
    [SerializeField]
    private QuestCompleteStars _starDisp;

    [Header("Play Quest Button")]
    [SerializeField]
    private Text _playText;
    [SerializeField]
    private Button _playButton;

    [Header("Social Panel")]
    [SerializeField]
    private MiniScorePanel _scorePanel;

    private LevelData _questData;
    private int _selectedLevel;
    private StarDisplay _starDisplay;

    public void UpdateLives()
    {
      if( _complete )
        return;

      var lifeLeft = LifeTracker.Instance.Life > 0;
      _playText.text = lifeLeft ? ScriptLocalization.Get( "QUEST_Play" ) : ScriptLocalization.Get( "QUEST_Lives" );
    }

    public void UpdateQuestButton()
    {
      if( _complete )
        return;

      var isTutorial = MapConstants.IsQuestTutorial( _questData );

      // In a tutorial quest, a level is playable only if it is the first or the level before it
      // scored above zero. Other quests are always playable.
      var interact = !isTutorial || _questData.level == 0 || StorageMediator.GetScore( _questData.map, _questData.quest, _questData.level - 1 ).score > 0;
      var lifeLeft = LifeTracker.Instance.Life > 0;
      var key = "QUEST_Play";
      if( !interact )
        key = "QUEST_DoPrev";
      // Lives are checked last, so the no-lives label replaces the previous-level one.
      // Interactability depends only on interact.
      if( !lifeLeft )
        key = "QUEST_Lives";
      _playText.text = ScriptLocalization.Get( key );
      _playButton.interactable = interact;
    }

    public override void BeginPopup()
    {
      base.BeginPopup();
      if( _complete )
      {
        AudioPool.Instance.PlaySound( Audio.GetClip( "questComplete" ) );
        AchievementTriggers.QuestCountCheck();

        if( FirstPlayAnalytics.IsFirstPlay() )
          AnalyticsEventHandler.firstPlay.FireEvent( "Finished Quest " + AchievementTriggers.GetCompletedQuests() );

        ParseModule.UserController.Save( null, true, false );
      }

      if( _stars != null )
        _starDisplay = _stars.Spawn();
    }

    public void StartPuzzle( int index )
    {
      // Only the chosen overlay stays active, and index must lie within _selectedOverlays.
      for( var i = 0; i < _selectedOverlays.Length; ++i )
      {
        var overlay = _selectedOverlays[i];
        overlay.SetActive( false );
      }

      _selectedLevel = index;
      _questData.level = _selectedLevel;
      _selectedOverlays[_selectedLevel].SetActive( true );

      if( !_complete )
        _questIndexDisplay.text = string.Format(ScriptLocalization.Get( "QUEST_NumFormat" ), _questData.Global + 1);
      else if( _questIndexDisplay != null )
        _questIndexDisplay.text = "Quest Complete";

      var score = StorageMediator.GetScore( _questData.map, _questData.quest, index );
      // A level counts as played only if its rounded score is above zero. A score of 0.4 rounds to
      // 0 and shows empty stars.
      var roundedScore = Mathf.RoundToInt( score.score );
      if( roundedScore > 0 )
      {
        if( _starDisplay != null )
          _starDisplay.ShowStars( score.stars, false );
        else if( _starDisp != null )
          _starDisp.ShowStars( score.stars, false );

        if( _scoreDisplay != null )
          _scoreDisplay.text = string.Format( "Score: {0}", roundedScore );
      }
      else
      {
        if( _starDisplay != null )
          _starDisplay.Empty();
        else if( _starDisp != null )
          _starDisp.Empty();
        if( _scoreDisplay != null )
          _scoreDisplay.text = string.Format( "Not Completed" );
      }
      // UpdateQuestButton runs after UpdateLives, so its key choice replaces the plain lives
      // label.
      UpdateLives();
      UpdateQuestButton();
      PopulateSocial( _selectedLevel );
    }

    public void PlayLevel()
    {
      if( IsAnimating )
        return;
      // With no lives, the life popup opens and this popup stays open.
      if( LifeTracker.Instance.Life < 1 )
      {
        PopupMachine.Spawn( new LifePopup( false ), true );
        return;
      }
      Close();
      _questData.level = _selectedLevel;
      StateMachine.LoadNewState( new GameState( _questData ) );
    }

    public void SetQuestStars()
    {
      var buttonCount = _questButtons.Length;
      // Any level that CompareTo ranks beyond stored progress shows empty stars and no cleared
      // overlay.
      var questCheck = new LevelData( _questData.map, _questData.quest, 0, string.Empty );
      for( var i = 0; i < buttonCount; i++ )
      {
        questCheck.level = i;
        if( questCheck.CompareTo( StorageMediator.Progress ) > 0 )
        {
          _questStars[i].Empty();
          _clearedOverlays[i].SetActive( false );
        }
        else
        {
          var stars = StorageMediator.GetStars( new LevelData( _questData.map, _questData.quest, i, string.Empty ) );
          _questStars[i].Display( stars );
          // The cleared overlay needs at least one saved star.
          _clearedOverlays[i].SetActive( stars > 0 );
        }
      }
    }

    public void InitStars()
    {
      // A zero-based global index of 0 is shown as 1.
      if( !_complete )
        _questIndexDisplay.text = string.Format(ScriptLocalization.Get( "QUEST_NumFormat" ), _questData.Global + 1);
      else if( _questIndexDisplay != null )
        _questIndexDisplay.text = "Quest Complete";

      var averageStars = StorageMediator.GetStarsAvg( _questData.map, _questData.quest );
      var averageScore = StorageMediator.GetScoresAvg( _questData.map, _questData.quest );

      if( _starDisplay != null )
        _starDisplay.ShowStars( averageStars, false );
      else if( _starDisp != null )
        _starDisp.ShowStars( averageStars, false );

      if( _scoreDisplay != null )
      {
        if( !_complete )
          _scoreDisplay.text = string.Format( "Average Quest Score: {0}", Mathf.FloorToInt( averageScore ) );
        else
          _scoreDisplay.text = string.Format( "{0}", Mathf.FloorToInt( averageScore ) );
      }
    }

    private void PopulateSocial( int index )
    {
      if( _scorePanel == null )
        return;

      // An index below zero, which SetData passes in complete mode, makes DisplaySocial pass true
      // as Init's second argument.
      var targetData = _questData;
      targetData.level = index;
      DisplaySocial( targetData );
    }

    private void DisplaySocial( LevelData data )
    {
      if( _scorePanel == null )
        return;

      // Logged-in players see friends' high scores. Otherwise the panel gets a callback to run
      // after logging in.
      if( SocialNetwork.Service.IsLoggedIn )
        _scorePanel.Init( SocialConduit.FormatHighscores( data, SocialConduit.Friends ), data.level < 0 );
      else
      {
        global::System.Action callback;

        // If we can click a secondary "Log In" button that waits for the user to log-in.
        if( _complete )
        {
          // In complete mode, the callback redraws the panel in place.
          callback = () =>
                     {
                       if( !SocialNetwork.Service.IsLoggedIn )
                         return;
                       DisplaySocial( data );
                     };
        }
        else
        {
          // In the quest view, the callback reloads the map state and closes instead.
          callback = () =>
                     {
                       if( !SocialNetwork.Service.IsLoggedIn )
                         return;
                       StateMachine.LoadNewState( new MapState( _questData, false ) );
                       Close();
                     };
        }
        _scorePanel.Init( callback );
      }
    }

    public void SetData( LevelData data )
    {
      _questData = data;
      InitStars();
      // This setup runs before PopulateSocial because StartPuzzle sets _selectedLevel.
      if( !_complete )
      {
        SetQuestStars();
        SetGridSizes( data );
        UpdateLives();
        StartPuzzle( GetInitialPuzzle() );
      }
      PopulateSocial( _complete ? -1 : _selectedLevel );
    }

    public int GetInitialPuzzle()
    {
      // Returns the first level that is beyond progress or has no stars. Stars of 3, 2 and 0 give
      // 2, and if all levels have stars it returns 0.
      var buttonCount = _questButtons.Length;
      var questCheck = new LevelData( _questData.map, _questData.quest, 0, string.Empty );
      for( var i = 0; i < buttonCount; i++ )
      {
        questCheck.level = i;
        if( questCheck.CompareTo( StorageMediator.Progress ) > 0 )
          return i;

        var stars = StorageMediator.GetStars( new LevelData( _questData.map, _questData.quest, i, string.Empty ) );
        if( stars <= 0 )
          return i;
      }
      return 0;
    }

    private void SetGridSizes( LevelData data )
    {
      for( var i = 0; i < _questGridSizes.Length; ++i )
      {
        data.level = i;
        var gridSize = MapConstants.GridSize( data );
        // A grid size of 5 shows as 5x5.
        _questGridSizes[i].text = string.Format("{0}x{0}", gridSize);
      }
    }

    private void Start()
    {
      // The subscription lasts from Start to OnDestroy, so the play label follows life changes.
      LifeTracker.LifeUpdatedEvent += LifeTrackerOnLifeUpdatedEvent;
    }

    private void OnDestroy()
    {
      LifeTracker.LifeUpdatedEvent -= LifeTrackerOnLifeUpdatedEvent;
    }

    private void LifeTrackerOnLifeUpdatedEvent( int newLife, global::System.TimeSpan newTime )
    {
      UpdateLives();
    }
  }
}
