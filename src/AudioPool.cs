using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's music and sound effects through a pool of audio sources, kept across scenes.
/// The two mute settings are kept in PlayerPrefs, so they hold from one run to the next.
/// </summary>
public class AudioPool : MonoBehaviour
{
    private const string _MUSIC_MUTED_KEY = "MusicMuted";
    private const string _EFFECTS_MUTED_KEY = "EffectsMuted";

    private static AudioPool _instance;

    private readonly List<AudioSource> _effectSources = new List<AudioSource>();
    private AudioSource _musicSource;
    private AudioSource _growLoopSource;
    private int _growLineId;
    private AudioSource _leverSource;
    private Coroutine _totemSpin;

    public static AudioPool Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioPool");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioPool>();
            }
            return _instance;
        }
    }

    public bool MusicMuted
    {
        get { return PlayerPrefs.GetInt(_MUSIC_MUTED_KEY, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(_MUSIC_MUTED_KEY, value ? 1 : 0);
            MusicSource.mute = value;
        }
    }

    public bool EffectsMuted
    {
        get { return PlayerPrefs.GetInt(_EFFECTS_MUTED_KEY, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(_EFFECTS_MUTED_KEY, value ? 1 : 0);
            for (int i = 0; i < _effectSources.Count; i++)
            {
                _effectSources[i].mute = value;
            }
        }
    }

    private AudioSource MusicSource
    {
        get
        {
            if (_musicSource == null)
            {
                _musicSource = gameObject.AddComponent<AudioSource>();
                _musicSource.playOnAwake = false;
                _musicSource.loop = true;
                _musicSource.mute = MusicMuted;
            }
            return _musicSource;
        }
    }

    #region Effects

    /// <summary>
    /// Plays the clip on a free source of the pool, adding a source when all are busy. Returns
    /// the source, or null for a missing clip.
    /// </summary>
    public AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            return null;
        }

        AudioSource source = FreeSource();
        source.clip = clip;
        source.loop = false;
        source.volume = 1f;
        source.Play();
        return source;
    }

    /// <summary>
    /// Plays the clip only when it is not already playing, so repeated calls do not stack it.
    /// </summary>
    public AudioSource PlaySingleSound(AudioClip clip)
    {
        if (clip == null)
        {
            return null;
        }

        for (int i = 0; i < _effectSources.Count; i++)
        {
            if (_effectSources[i].isPlaying && _effectSources[i].clip == clip)
            {
                return _effectSources[i];
            }
        }
        return PlaySound(clip);
    }

    public void PlayGoblinLaughSound()
    {
        PlaySingleSound(Audio.GetClip("goblinLaugh"));
    }

    public void PlayGoblinPainSound()
    {
        PlaySingleSound(Audio.GetClip("goblinPain"));
    }

    public void PlayGoblinDefeatSound()
    {
        PlaySound(Audio.GetClip("goblinDefeat"));
    }

    public void PlayBestiaryUnlockSound()
    {
        PlaySound(Audio.GetClip("bestiaryUnlock"));
    }

    /// <summary>
    /// The looping sound of a line being drawn; drawing another line starts it again.
    /// </summary>
    public void PlayGrowLoop(int lineId)
    {
        if (_growLoopSource != null && _growLineId == lineId)
        {
            return;
        }

        StopGrowLoop();
        _growLoopSource = PlaySound(Audio.GetClip("growLoop"));
        if (_growLoopSource != null)
        {
            _growLoopSource.loop = true;
            _growLineId = lineId;
        }
    }

    public void StopGrowLoop()
    {
        if (_growLoopSource == null)
        {
            return;
        }

        _growLoopSource.Stop();
        _growLoopSource.loop = false;
        _growLoopSource = null;
    }

    /// <summary>
    /// The ratchet of the totem lever: plays while the lever is held, stops when it is released
    /// or pulled.
    /// </summary>
    public void LeverPull(bool pulling)
    {
        if (!pulling)
        {
            if (_leverSource != null)
            {
                _leverSource.Stop();
                _leverSource.loop = false;
                _leverSource = null;
            }
            return;
        }

        if (_leverSource != null)
        {
            return;
        }

        _leverSource = PlaySound(Audio.GetClip("leverRatchet"));
        if (_leverSource != null)
        {
            _leverSource.loop = true;
        }
    }

    /// <summary>
    /// The spin of the totem machine, with a lock sound as each row stops. The lock times are in
    /// seconds from the start of the spin, which lasts spinLength seconds.
    /// </summary>
    public void StartTotemSpin(float spinLength, float lock1, float lock2, float lock3)
    {
        if (_totemSpin != null)
        {
            StopCoroutine(_totemSpin);
        }
        _totemSpin = StartCoroutine(TotemSpin(spinLength, new[] { lock1, lock2, lock3 }));
    }

    private IEnumerator TotemSpin(float spinLength, float[] locks)
    {
        AudioSource spin = PlaySound(Audio.GetClip("totemSpin"));
        if (spin != null)
        {
            spin.loop = true;
        }

        float elapsed = 0f;
        for (int i = 0; i < locks.Length; i++)
        {
            if (locks[i] > elapsed)
            {
                yield return new WaitForSeconds(locks[i] - elapsed);
                elapsed = locks[i];
            }
            PlaySound(Audio.GetClip("totemLock"));
        }

        if (spinLength > elapsed)
        {
            yield return new WaitForSeconds(spinLength - elapsed);
        }

        if (spin != null)
        {
            spin.Stop();
            spin.loop = false;
        }
        _totemSpin = null;
    }

    private AudioSource FreeSource()
    {
        for (int i = 0; i < _effectSources.Count; i++)
        {
            if (!_effectSources[i].isPlaying && _effectSources[i] != _growLoopSource && _effectSources[i] != _leverSource)
            {
                return _effectSources[i];
            }
        }

        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.mute = EffectsMuted;
        _effectSources.Add(source);
        return source;
    }

    #endregion

    #region Music

    /// <summary>
    /// Changes the music to the clip, unless that clip is already the music.
    /// </summary>
    public void PlayNewMusic(AudioClip clip, float musicVolume = 1f)
    {
        if (MusicSource.clip == clip && MusicSource.isPlaying)
        {
            MusicSource.volume = musicVolume;
            return;
        }
        ForceNewMusicTrack(clip, musicVolume);
    }

    /// <summary>
    /// Starts the clip as the music from its beginning, even when it is already playing.
    /// </summary>
    public void ForceNewMusicTrack(AudioClip clip, float musicVolume = 1f)
    {
        MusicSource.Stop();
        MusicSource.clip = clip;
        MusicSource.volume = musicVolume;
        if (clip != null)
        {
            MusicSource.Play();
        }
    }

    #endregion
}
