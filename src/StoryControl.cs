/*
 * Drives the intro story scene. It plays intro music and sound, handles a two-step skip, and ends
 * the scene when the main Animator reaches its "StoryOff" state. A first Skip only shows the skip
 * text, and a second Skip while the text is visible exits. The text hides again after _skipTime
 * seconds. ExitScene stops the sound, marks the control ended so that Update and Skip stop acting,
 * and spawns an IntroExitPopup that calls the current StoryState's callback.
 */
using UnityEngine;
using UserInterface.System;

public class StoryControl : UiControl
{
    [SerializeField]
    private Animator _mainAnimation;

    [SerializeField]
    private GameObject _skipText;

    [SerializeField]
    private float _skipTime;

    /// <summary>
    /// Set by ExitScene so the exit runs once, whether the skip or the animation triggered it.
    /// </summary>
    private bool _ended;

    private float _skipTicker;

    private AudioSource _soundSource;

    private void Start()
    {
        if (FirstPlayAnalytics.IsFirstPlay())
        {
            AnalyticsEventHandler.firstPlay.FireEvent("Story Started");
        }

        _skipText.SetActive(false);

        AudioPool.Instance.ForceNewMusicTrack(Audio.GetClip("introMusic"), musicVolume: 0.5f);

        _soundSource = AudioPool.Instance.PlaySound(Audio.GetClip("introSFX"));

        _skipTicker = 0;
    }

    public void Skip()
    {
        if (_ended)
        {
            return;
        }


        if (!_skipText.activeSelf)
        {
            _skipText.SetActive(true);
            _skipTicker = 0;

            return;
        }


        Debug.Log("Story skipped by user!");

        ExitScene();
    }

    private void Update()
    {
        if (_ended)
        {
            return;
        }

        if (_skipText.activeSelf)
        {
            _skipTicker += Time.deltaTime;
            if (_skipTicker > _skipTime)
            {
                _skipText.SetActive(false);
                _skipTicker = 0;
            }
        }


        if (_mainAnimation.GetCurrentAnimatorStateInfo(0).IsName("StoryOff"))
        {
            ExitScene();
        }
    }

    private void ExitScene()
    {
        _soundSource.Stop();
        _soundSource.clip = null;

        _ended = true;

        // When the current state is not a StoryState, no popup is spawned, but the scene stays
        // marked as ended.
        StoryState state = StateMachine.State as StoryState;
        if(state == null)
            return;

        PopupMachine.Spawn(new IntroExitPopup(() => state.CallCallback()));
    }
}
