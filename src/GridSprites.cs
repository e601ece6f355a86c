/*
 * Scene-wide access point that loads numbered sprite packages from Resources and answers sprite,
 * particle and sound lookups by package id. It also holds two global sprites directly.
 * InitialiseSprites must run before any per-id lookup, because those lookups index the dictionary
 * it builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridSprites : MonoBehaviour 
{
    private static GridSprites _instance;

    private Dictionary<int, GridSpritePackage> sprites;

    public Sprite globalBramble;
    public Sprite globalBridge;
    public GameObject pathBreakParticle;
    
    /// <summary>
    /// Finds the first GridSprites in the scene on first use and caches it; the result is null when
    /// none exists, and a destroyed cached instance compares equal to null, so it is searched for
    /// again.
    /// </summary>
    public static GridSprites Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            else
            {
                _instance = FindObjectOfType(typeof(GridSprites)) as GridSprites;
                return _instance;
            }
        }
    }

    public void InitialiseSprites(List<int> packages)
    {
        sprites = new Dictionary<int, GridSpritePackage>();
        for (int i = 0; i < packages.Count; i++)
        {
            // Example: id 3 loads "SpritePackages/SpritePackage_3"; if no such asset exists the
            // load gives null, and that null is still stored.
            GridSpritePackage package = Resources.Load<GridSpritePackage>("SpritePackages/SpritePackage_" + packages[i]);
            // A duplicate id keeps the first package stored, though the load above still runs for
            // it.
            if (!sprites.ContainsKey(packages[i]))
            {
                sprites.Add(packages[i], package);
            }
        }
    }

    public Sprite GetSprite(int id, SpriteDefinitions.SpriteTypes sprite)
    {
        // Throws KeyNotFoundException for an id that was not passed to InitialiseSprites.
        return sprites[id].GetPackageSprite(sprite);  
    }

    public GameObject GetParticle(int id)
    {
        return sprites[id].GetParticle();
    }

    public Sprite GetGlobalSprite(int id)
    {
        switch (id)
        {
            case 0: return globalBramble;
            case 1: return globalBridge;
            default: return null;
        }
    }

    public GameObject GetPathBreakParticle()
    {
        return pathBreakParticle;
    }

    public AudioClip GetPathSound(int id)
    {
        return sprites[id].GetPathSound();
    }
}
