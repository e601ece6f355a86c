/*
 * Keeps one PathObject per line id and forwards movement, position resets, bridge depth and
 * celebration calls to it by id. Each PathObject lives on its own new GameObject created at
 * registration. Lookups use the dictionary indexer, so any id that was never registered throws
 * KeyNotFoundException. TriggerFinishCoroutine polls each frame until no path object is walking,
 * then calls Puzzle.Instance.WinLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GridPathObjects : MonoBehaviour {
	
	private static GridPathObjects _instance;
	
	public static GridPathObjects Instance
	{
		get
		{
			if (_instance != null)
			{
				return _instance;
			}
			
			
			_instance = FindObjectOfType(typeof(GridPathObjects)) as GridPathObjects;
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Keyed by line id; Add throws on a duplicate id, so each id can be registered only once.
	/// </summary>
	private Dictionary<int, PathObject> lineAnimals = new Dictionary<int, PathObject>(); 
	
	public void InitialisePointObject(int id, Transform position, GridElement element, int bounds, int spriteId)
	{
		//create a new path object on an empty game object
		GameObject newLineObject = new GameObject();
		PathObject newPathObject = newLineObject.AddComponent<PathObject>();
        newPathObject.Init(spriteId, position, element, newLineObject.transform, bounds, id);
        
		// The name uses the sprite id, so two lines sharing a sprite get the same object name.
		newLineObject.gameObject.name = "LineAnimal_" + spriteId;

		lineAnimals.Add(id, newPathObject);
	}
	
	public void MoveAnimalObject(int id, GridElement element){
		lineAnimals[id].QueueMovement(element);
	}

    public void MoveAnimalObject(int id, GridElement element, bool movementComplete)
    {
        lineAnimals[id].QueueMovement(element, movementComplete);
    }
	
	public void ResetAnimalLocation(int id, GridElement element)
	{
		lineAnimals[id].SetNewPosition(element);
	}

    public void TriggerFinishCoroutine()
    {
        //start checking to see if finished
        StartCoroutine("CheckFinishedWalking");
    }

    IEnumerator CheckFinishedWalking()
    {
        while (CheckAnyWalking())
        {
            // Waits one frame before checking again.
            yield return null;
        }

        //once we know we're not walking, declare it done

        Puzzle.Instance.WinLevel();

    }

    public bool CheckAnyWalking()
    {
        bool walkingTest = false;

        // Reads the entries under keys 0 through Count-1, e.g. keys 0, 1 and 2 for three objects,
        // and keeps scanning after a hit.
        for (int i = 0; i < lineAnimals.Count; i++)
        {
            if (lineAnimals[i].walking)
            {
                walkingTest = true;
            }
        }

        return walkingTest;
    }

    public void SetBridgeDepth(bool above, int id, GridElement bridge)
    {
        if (above)
        {
            lineAnimals[id].SetBridgeDepth(true, bridge);
        }
        else
        {
            lineAnimals[id].SetBridgeDepth(false, bridge);
        }
    }

    public Transform GetAnimalPosition(int id)
    {
        return lineAnimals[id].thisTransform;
    }

    public float PlayCelebrationAnimation(int id)
    {
        lineAnimals[id].PlayCelebrationAnimation();

        // The length is returned so the caller can wait for the animation; PlayAnimationLength
        // returns it without playing.
        return lineAnimals[id].ReturnCelebrationLength();
    }

    public float PlayAnimationLength(int id)
    {
        return lineAnimals[id].ReturnCelebrationLength();
    }

}
