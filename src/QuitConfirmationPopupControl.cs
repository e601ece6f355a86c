/*
 * Confirms a quit or a retry. On a retry, it tracks lives so the okay label can change. Confirming
 * halts the goblin timer and plays a life-fall animation, then returns to the map or reloads the
 * level. Close does nothing while the life falls. A ForceClose during animation is held until
 * BeginPostAnimation.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

public class QuitConfirmationPopupControl : AnimatedPopupControl
{
  [SerializeField]
  private LifeLossFall _lifeFall;
  [SerializeField]
  private Text _okayText;

  private bool _isRetry;
  private LevelData _data;
  private const string _OKAY_TAG = "QUIT_Okay";
  private const string _NO_LIVES_TAG = "QUEST_Lives";
  private bool _attached, _isLifeFalling, _handlePreClose;

  public override void BeginPopup()
  {
    base.BeginPopup();
    var popup = GetPopup<QuitConfirmationPopup>();
    if( popup == null )
      return;
    _isRetry = popup.IsRetry;
    if( _isRetry )
      Subscribe();
    _data = popup.Data;

    AudioPool.Instance.PlayGoblinLaughSound();
  }

  private void Subscribe()
  {
    if( _attached )
      return;
    LifeTracker.LifeUpdatedEvent += LifeUpdatedEvent;
    // Calling the handler at once sets the label from the current lives before any event arrives,
    // and below one life it shows the no-lives text.
    LifeUpdatedEvent( LifeTracker.Instance.Life, LifeTracker.Instance.GetRemaining() );
    _attached = true;
  }

  private void LifeUpdatedEvent( int newLife, System.TimeSpan newTime )
  {
    _okayText.text = ScriptLocalization.Get( newLife < 1 ? _NO_LIVES_TAG : _OKAY_TAG );
  }

  private void OnDestroy()
  {
    if( _attached )
      LifeTracker.LifeUpdatedEvent -= LifeUpdatedEvent;
  }

  public void ConfirmQuit()
  {
    if( IsAnimating )
      return;
    if( _isLifeFalling )
      return;
    AudioPool.Instance.PlaySound( Audio.GetClip( "loseLife" ) );
    // A retry with no lives opens the life popup and skips the fall animation.
    if( _isRetry && LifeTracker.Instance.Life < 1 )
    {
      Puzzle.Instance.HaltGoblinTimer();
      PopupMachine.Spawn( new LifePopup( false ), true );
      return;
    }

    Puzzle.Instance.HaltGoblinTimer();
    StartCoroutine(ConfirmQuitCoroutine(
      () =>
      {
        if( !_isRetry )
          LevelEndNavigation.MapReturn(_data, true);
        else
        {
          Puzzle.Instance.HaltGoblinTimer();
          // A retry logs analytics under the map-wide puzzle number, then loads a fresh game state
          // for the same level.
          var globalIndex = MapConstants.GlobalPuzzleNumber( _data.map, _data.quest, _data.level );
          AnalyticsEventHandler.levelReset.FireEvent( globalIndex );
          LevelAnalytics.SaveRetryHit( globalIndex );
          StateMachine.LoadNewState( new GameState( _data ) );
        }
        Close();
      } ) );
  }

  private IEnumerator ConfirmQuitCoroutine( System.Action callback )
  {
    // This flag blocks ConfirmQuit and Close until the fall's wait time has passed.
    _isLifeFalling = true;
    _lifeFall.StartLerp();
    yield return new WaitForSeconds( _lifeFall.WaitTime );
    _isLifeFalling = false;
    if( callback != null )
      callback();
  }

  public override void BeginPostAnimation()
  {
    base.BeginPostAnimation();
    if( _handlePreClose )
      Close();
  }

  public override void Close()
  {
    if( _isLifeFalling )
      return;
    base.Close();
  }

  public void ForceClose()
  {
    if( IsAnimating )
      _handlePreClose = true;
    else
      Close();
  }
}
