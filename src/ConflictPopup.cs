using I2.Loc;
using ParseModule;
using SocialModule;
using System;
using UnityEngine;
using UserInterface;
using UserInterface.System;

/// <summary>
/// UI Popup for Account Switch and Server Conflict.
/// </summary>
public class ConflictPopup : Popup
{
    /// <summary>
    /// Service that caused Server Conflict.
    /// </summary>
    public enum Service
    {
        Facebook,
        GooglePlay,
        GameCenter,
        Generic,
        GameCircle,
        Mock
    }

    /// <summary>
    /// Flag to check if we were signed up on server using current device
    /// </summary>
    public bool isServer = false; 

    #region Private Members

    // User ID for the switching account.
    private string _userId;

    // Callback to Connect Flow once Switch Account is done.
    private Action _onClose;

    #endregion // Private Members

    #region Constructor

    /// <summary>
    /// Create ConflictPopup that asks User to Switch Account or Create New Account.
    /// </summary>
    /// <param name="useService">Service that caused the conflict.</param>
    /// <param name="userId">User ID of the Account we will Switch to.</param>
    /// <param name="onClose">Callback for end of Connect Flow</param>
    public ConflictPopup(Service useService, string userId, Action onClose)
    {
        UsingService = useService;
        _userId = userId;
        _onClose = onClose;
    }

    #endregion // Constructor

    /// <inheritdoc />
    protected override string UiToLoad { get { return "ConflictPopup"; } }

    /// <summary>
    /// Provides information on which service triggered Server Conflict;
    /// </summary>
    public Service UsingService { get; private set; }

    /// <inheritdoc />
    public override void Begin()
    {
        base.Begin();

        // Without a ConflictPopupControl the user ID never reaches the UI, and the popup shows
        // without it.
        var control = SpawnedControl as ConflictPopupControl;
        if (control == null)
        {
            return;
        }

        control.SetUserId(_userId);
    }

    /// <inheritdoc />
    public override void End()
    {
        var state = StateMachine.State;
        // The splash reload runs only when the game state is active and isServer is set. Every
        // other case hands back to the caller's onClose, which may be null.
        if (state is GameState == false || isServer == false)
        {
            if (_onClose != null)
            {
                _onClose();
            }
        }
        else
        {
            // Connect Flow ends when Switch or New Account is done. Reloading through SplashState
            // shows the existing-account message once the switch is done.
            StateMachine.LoadNewState(new SplashState(new GenericTextPopup(ScriptLocalization.Get("SPLASHFB_ExistingTitle"), ScriptLocalization.Get("SPLASHFB_Existing"), ScriptLocalization.Get("SPLASHFB_Continue"))));
        }

        // Either path runs before base.End.
        base.End();
    }
}
