using UnityEngine;
using SocialModule;
using System;

/// <summary>
/// Struct to hold social score data such that we can store the recieved images etc
/// It is mostly used for initialising a MiniScore display object.
/// </summary>
public struct MiniScoreData
{
    /// <summary>
    /// As a struct, copies share person, spriteOverride and actionOverride references, but changing
    /// a copy's name or score leaves the original as it was.
    /// </summary>
    public string name;
    public float score;
    public int position;
    public ISocialUser person;
    public Sprite spriteOverride; //Override this to player image to customise buttons etc
    public Action<string> actionOverride;
    public string messageType;
}
