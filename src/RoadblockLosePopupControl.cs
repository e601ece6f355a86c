/*
 * Controls the roadblock loss popup, offering a retry or a return to the map. BeginPopup reads the
 * level data, subscribes to life updates and closes any open quit confirmation. Retry either asks
 * for more lives or plays a life-loss animation before reloading the level. While that animation
 * runs, both choices are ignored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UserInterface;
using I2.Loc;

public class RoadblockLosePopupControl : AnimatedPopupControl
{
    //Localization tag
    const string _OKAY_TAG = "ROADBLOCKLOSE_Retry";
    const string _NO_LIVES_TAG = "QUEST_Lives";

    /// <summary>
    /// Set in BeginPopup; stays null if no RoadblockLosePopup was found there.
    /// </summary>
    LevelData _data;

    [SerializeField]
    LifeLossFall _lifeFall;

    [SerializeField]
    Text _okayText;

    /// <summary>
    /// Stops a second subscription and tells OnDestroy whether there is a handler to remove.
    /// </summary>
    bool _attached = false;

    bool _isLifeFalling = false;

    public override void BeginPopup()
    {
        base.BeginPopup();
        RoadblockLosePopup popup = GetPopup<RoadblockLosePopup>();
        if(popup == null)
        {
            // Without a popup nothing is subscribed, so the button text is never refreshed.
            return;
        }
        _data = popup.Data;

        Subscribe();

        //make sure we aren't already confirming exit, destroys popup
        QuitConfirmationPopup confirmPopup = UserInterface.System.PopupMachine.GetActiveOfType<QuitConfirmationPopup>();

        if (confirmPopup != null)
            confirmPopup.ForceClose();

        AudioPool.Instance.PlayGoblinLaughSound();
    }

    void Subscribe()
    {
        if (_attached)
        {
            return;
        }

        //Lives
        LifeTracker.LifeUpdatedEvent += LifeUpdatedEvent;
        // Calls the handler once at once so the button text matches the current lives before any
        // update arrives.
        LifeUpdatedEvent(LifeTracker.Instance.Life, LifeTracker.Instance.GetRemaining());

        _attached = true;
    }

    void LifeUpdatedEvent(int newLife, TimeSpan newTime)
    {
        // The time argument is ignored; e.g. 0 lives shows the lives text, while 1 or more shows
        // the retry text.
        _okayText.text = ScriptLocalization.Get(newLife < 1 ? _NO_LIVES_TAG : _OKAY_TAG);
    }

    void OnDestroy()
    {
        if (_attached)
        {
            LifeTracker.LifeUpdatedEvent -= LifeUpdatedEvent;
        }
    }

    public void ConfirmQuit()
    {
        // Also blocked while the life-fall animation runs, so quitting cannot race the pending
        // reload.
        if (_isLifeFalling || IsAnimating)
        {
            return;
        }

        Close();
        // The popup is closed before navigating back to the map with this level's data.
        LevelEndNavigation.MapReturn(_data, true);
    }

    public void Retry()
    {
        //Prevent choice during animations
        if (_isLifeFalling || IsAnimating)
        {
            return;
        }

        //Check lives first
        if (LifeTracker.Instance.Life < 1)
            UserInterface.System.PopupMachine.Spawn(new LifePopup(false), true);
        else
        {
            AudioPool.Instance.PlaySound(Audio.GetClip("loseLife"));

            //Fun animation
            StartCoroutine(RetryCoroutine(() =>
            {
                Close();

                // The puzzle number from map, quest and level is used for both the analytics event
                // and the saved retry.
                int puzzleNumber = MapConstants.GlobalPuzzleNumber(_data.map, _data.quest, _data.level);

                AnalyticsEventHandler.levelReset.FireEvent(puzzleNumber);

                //Track
                LevelAnalytics.SaveRetryHit(puzzleNumber);

                //Load
                UserInterface.System.StateMachine.LoadNewState(new GameState(_data));
            }));
        }
    }

    IEnumerator RetryCoroutine(Action callback)
    {
        // The flag is set for the duration of the animation wait, which blocks ConfirmQuit and
        // Retry.
        _isLifeFalling = true;

        _lifeFall.StartLerp();

        // The callback runs only after the animation's own WaitTime has passed.
        yield return new WaitForSeconds(_lifeFall.WaitTime);

        _isLifeFalling = false;

        if (callback != null)
            callback();
    }

    public override void Escape()
    {
        // Back or escape acts as quitting to the map.
        ConfirmQuit();
    }
}
