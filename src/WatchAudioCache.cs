/*
 * Gives static access to a serialized clip list through the last instance to run Awake. Indices at
 * or past the count return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class WatchAudioCache : MonoBehaviour
{
    public List<AudioClip> audioClips;

    private static WatchAudioCache _instance;

    private void Awake()
    {
        _instance = this;
    }

    public static AudioClip GetClip(int index)
    {
        if (index >= _instance.audioClips.Count)
        {
            return null;
        }

        return _instance.audioClips[index];
    }
}
