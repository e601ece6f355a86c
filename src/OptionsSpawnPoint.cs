/*
 * At Start, loads the OptionsSpawn prefab from Resources and adds a copy named OptionsMenu to the
 * main canvas at this object's RectTransform. If the RectTransform, the prefab or the new instance
 * is missing, it returns without logging anything.
 */
using UnityEngine;

using UserInterface.System;

[RequireComponent(typeof(RectTransform))]
public class OptionsSpawnPoint : MonoBehaviour
{
	private const string _OPTIONS_RESOURCE = "OptionsSpawn";

    
    void Start ()
    {
        SpawnOptions ();
    }
    
    public void SpawnOptions ()
    {
        RectTransform rectTrans = GetComponent<RectTransform>();
        if(rectTrans == null)
        {
            return;
        }

        // Loaded as a MonoBehaviour so MainCanvas.Add can take the component directly.
        MonoBehaviour prefab = Resources.Load<MonoBehaviour> ( _OPTIONS_RESOURCE );
        if(prefab == null)
        {
            return;
        }

        MonoBehaviour options = MainCanvas.Add<MonoBehaviour>(prefab, rectTrans, "OptionsMenu", false);
        if(options == null)
        {
            return;
        }
    }
}
