using UnityEngine;
using UnityEngine.UI;

using UserInterface.System;

public class OptionsSpawn : MonoBehaviour
{
    [SerializeField]
    private Animator _ringAnimation;

    [SerializeField]
    private Toggle _soundToggle;
    [SerializeField]
    private Toggle _musicToggle;

    [SerializeField]
    private bool _inGame = false;
        
    public static bool RingOpen { get; private set; }

	//------------------------------------------ Methods.
	public void OpenRing(bool open = true)
	{
        _ringAnimation.SetBool("Open", open);

        // Game input is toggled only in the game state for in-game rings. Opening while input is
        // already stopped returns early, leaving RingOpen unchanged, and closing returns early
        // while RingOpen is unset, so closing will not resume input that someone else stopped.
        if ( _inGame && StateMachine.State.GetType() == typeof(GameState ) )
        {
            if ( GridInput.Instance != null )
            {
                if ( open ? GridInput.Instance.inputStopped : !RingOpen )
                {
                    return;
                }
                GridInput.Instance.StopInput ( open );
            }
        }

        RingOpen = open;
	}
    
    public void ToggleRing ()
    {
		// The animator's Open parameter is the source of truth for the current ring state.
		bool open = !_ringAnimation.GetBool("Open");
        OpenRing ( open);
    }
	
	/// <summary>
	/// This function is called back to main menu when the button is pressed.
	/// </summary>
	public void BackToMainMenu ()
	{
        StateMachine.LoadNewState(new SplashState());
	}

    /// <summary>
    /// In a level, asks before leaving it for the map; the level's life is lost.
    /// </summary>
    public void QuitLevel ()
    {
        SpawnQuitConfirmation(false);
    }

    /// <summary>
    /// In a level, asks before playing it again; the level's life is lost.
    /// </summary>
    public void RetryLevel ()
    {
        SpawnQuitConfirmation(true);
    }

    private void SpawnQuitConfirmation (bool retry)
    {
        GameState state = StateMachine.State as GameState;
        if ( state == null )
        {
            return;
        }
        OpenRing(false);
        PopupMachine.Spawn(new QuitConfirmationPopup(state.LevelData, retry));
    }

    void Start ()
    {
        // The toggles show the muted state, so "on" means sound is off.
        _soundToggle.isOn = SoundOff;
        _musicToggle.isOn = MusicOff;
    }

    public bool SoundOff
    {
        // With no audio pool the options read as not muted and writes are ignored.
        get { return AudioPool.Instance == null ? false : AudioPool.Instance.EffectsMuted; }
        set
        {
            if(AudioPool.Instance == null)
            {
                return;
            }

            AudioPool.Instance.EffectsMuted = value;
        }
    }

    public bool MusicOff
    {
        get { return AudioPool.Instance == null ? false : AudioPool.Instance.MusicMuted; }
        set
        {
            if(AudioPool.Instance == null)
            {
                return;
            }

            AudioPool.Instance.MusicMuted = value;
        }
    }
    
    void OnDestroy ()
    {
        // The static flag is reset so a destroyed ring is never reported as open.
        RingOpen = false;
    }
}
