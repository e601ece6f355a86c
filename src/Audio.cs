/*
 * Loads the "audio_clips" assets into a name-keyed cache in Initialize, which must run first, then
 * returns clips by name and logs an error for unknown names.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Audio
{
    private static Dictionary<string, AudioClip> _audioClips;

    public static void Initialize()
    {
        _audioClips = new Dictionary<string, AudioClip>();

        var clips = ParseModule.AssetLibrary.Load("audio_clips");
        for (var i = 0; i < clips.Length; i++)
        {
            // Add throws if two loaded clips share a name.
            _audioClips.Add(clips[i].name, (AudioClip) clips[i]);
        }
    }

    public static AudioClip GetClip(string clipName)
    {
        var tempClip = new AudioClip();

        // On a miss, TryGetValue resets tempClip to null, so null is returned after the error is
        // logged.
        if (_audioClips == null || !_audioClips.TryGetValue(clipName, out tempClip))
        {
            Debug.LogError("Audio Load Exception : No audio clip with the name " + clipName + " was found.");
        }

        return tempClip;
    }
}
