/*
 * A MonoBehaviour whose Start and Update methods are empty, so it does no work.
 */
using UnityEngine;
using SocialModule;

public class SpawnGameCircleIfAmzaon : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
