using System;
using ParseModule;
using UnityEngine;

/// <summary>
/// Keeps the player's lives, kept across scenes. Below the maximum one life comes back every
/// regeneration interval of real time; the count is written to the local user's game state on
/// every change, so the two always agree.
/// </summary>
public class LifeTracker : MonoBehaviour
{
    private const string _UNLIMITED_KEY = "UnlimitedLivesTimeOut";

    /// <summary>
    /// Real time it takes for one life to come back.
    /// </summary>
    public static readonly TimeSpan RegenerationTime = TimeSpan.FromMinutes(30);

    public delegate void LifeUpdated(int newLife, TimeSpan timeRemaining);
    /// <summary>
    /// Raised when the count changes and once a second while a life is on its way back.
    /// </summary>
    public static event LifeUpdated LifeUpdatedEvent;

    private static LifeTracker _instance;
    private static DateTime _restoredSince;

    /// <summary>
    /// The game state the count was taken from; another one (a new local user) is followed.
    /// </summary>
    private ParseModule.LocalData.GameState _source;
    private int _life;
    /// <summary>
    /// Time.realtimeSinceStartup at which the next life comes back; only meaningful below the
    /// maximum.
    /// </summary>
    private float _nextLifeAt;
    private int _lastSecondReported = -1;

    public static LifeTracker Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("LifeTracker");
                DontDestroyOnLoad(go);
                go.AddComponent<LifeTracker>();
            }
            return _instance;
        }
    }

    public static int MaxLives
    {
        get { return GameStateController.GameState.MaxLives; }
    }

    public int Life
    {
        get
        {
            FollowUser();
            return _life;
        }
    }

    /// <summary>
    /// True while a bought spell of unlimited lives lasts: playing costs no life.
    /// </summary>
    public static bool IsUnlimited
    {
        get { return UnlimitedTimeOut > DateTime.UtcNow; }
    }

    private static DateTime UnlimitedTimeOut
    {
        get
        {
            long ticks;
            return long.TryParse(PlayerPrefs.GetString(_UNLIMITED_KEY, string.Empty), out ticks) ? new DateTime(ticks, DateTimeKind.Utc) : DateTime.MinValue;
        }
        set { PlayerPrefs.SetString(_UNLIMITED_KEY, value.Ticks.ToString()); }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        _nextLifeAt = Time.realtimeSinceStartup + (float)RegenerationTime.TotalSeconds;
    }

    /// <summary>
    /// Time until the next life comes back, or until unlimited lives end while they last; zero at
    /// the maximum.
    /// </summary>
    public TimeSpan GetRemaining()
    {
        FollowUser();
        if (IsUnlimited)
        {
            return UnlimitedTimeOut - DateTime.UtcNow;
        }
        if (_life >= MaxLives)
        {
            return TimeSpan.Zero;
        }
        return TimeSpan.FromSeconds(Mathf.Max(0f, _nextLifeAt - Time.realtimeSinceStartup));
    }

    /// <summary>
    /// Adds lives, or spends them with a negative amount, keeping the count between 0 and the
    /// maximum. Nothing is spent while lives are unlimited. The new count is stored and saved.
    /// </summary>
    public void AddLife(int amount)
    {
        FollowUser();
        if (amount < 0 && IsUnlimited)
        {
            return;
        }
        SetLife(Mathf.Clamp(_life + amount, 0, Mathf.Max(_life, MaxLives)));
    }

    public void RefillLives()
    {
        FollowUser();
        SetLife(Mathf.Max(_life, MaxLives));
    }

    /// <summary>
    /// Takes the stored count again and adds the lives that came back between since and now, up
    /// to the maximum; the part of an interval left over counts toward the next life. A moment
    /// already restored from is not counted twice.
    /// </summary>
    public static void CalculateLifeRestore(DateTime since)
    {
        LifeTracker tracker = Instance;
        tracker._source = GameStateController.GameState;
        tracker._life = tracker._source.Lives;
        if (since == _restoredSince)
        {
            return;
        }
        _restoredSince = since;

        if (tracker._life >= MaxLives)
        {
            return;
        }

        double elapsed = (DateTime.UtcNow - since).TotalSeconds;
        if (elapsed <= 0)
        {
            return;
        }

        double interval = RegenerationTime.TotalSeconds;
        int restored = (int)(elapsed / interval);
        tracker._nextLifeAt = Time.realtimeSinceStartup + (float)(interval - elapsed % interval);
        tracker.SetLife(Mathf.Min(tracker._life + restored, MaxLives));
    }

    /// <summary>
    /// Starts unlimited lives for the given time from now; they last across runs.
    /// </summary>
    public static void SetUnlimitedTimeOut(TimeSpan duration)
    {
        UnlimitedTimeOut = DateTime.UtcNow + duration;
        if (_instance != null)
        {
            _instance.RaiseUpdated();
        }
    }

    private void Update()
    {
        FollowUser();
        if (_source == null || _life >= MaxLives || IsUnlimited)
        {
            return;
        }

        if (Time.realtimeSinceStartup >= _nextLifeAt)
        {
            _nextLifeAt += (float)RegenerationTime.TotalSeconds;
            SetLife(_life + 1);
            return;
        }

        int second = (int)GetRemaining().TotalSeconds;
        if (second != _lastSecondReported)
        {
            _lastSecondReported = second;
            RaiseUpdated();
        }
    }

    /// <summary>
    /// Once a local user exists, and again when it is replaced: takes the count from its game state
    /// and adds the lives that came back since it was last saved. Following every frame keeps the
    /// count taken before any change to the stored lives.
    /// </summary>
    private void FollowUser()
    {
        if (UserController.LocalUser != null && _source != GameStateController.GameState)
        {
            CalculateLifeRestore(UserController.LocalUser.ModifiedAt);
        }
    }

    private void SetLife(int life)
    {
        // Leaving the maximum starts a full interval for the next life.
        if (_life >= MaxLives && life < MaxLives)
        {
            _nextLifeAt = Time.realtimeSinceStartup + (float)RegenerationTime.TotalSeconds;
        }

        bool changed = life != _life;
        _life = life;
        if (GameStateController.GameState.Lives != _life)
        {
            GameStateController.GameState.Lives = _life;
        }
        if (changed)
        {
            UserController.Save();
        }
        RaiseUpdated();
    }

    private void RaiseUpdated()
    {
        if (LifeUpdatedEvent != null)
        {
            LifeUpdatedEvent(_life, GetRemaining());
        }
    }
}
