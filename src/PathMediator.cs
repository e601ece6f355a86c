/*
 * Keeps a static table of animals loaded from asset bundles by id and resolves path slots to them
 * through the selected animals in the game state.
 */
using System.Collections.Generic;
using ParseModule;
using UnityEngine;

/// <summary>
/// Handles animal instances
/// </summary>
public static class PathMediator
{
    /// <summary>
    /// Keyed by animal id, as passed to AddAvailableAnimal.
    /// </summary>
    public static Dictionary<int, Animal> _allAnimals = new Dictionary<int, Animal>();

    public static void InitialiseAnimals(List<int> ownedAnimals)
    {
        for (int i = 0; i < ownedAnimals.Count; i++)
        {
            AddAvailableAnimal(ownedAnimals[i]);
        }
    }

    public static Animal ReturnAnimalByID(int pathId)
    {
        // pathId indexes SelectedAnimals, whose entry is the animal id; if that id is not loaded,
        // an error is logged and pathId itself is used as the key.
        if (!_allAnimals.ContainsKey(GameStateController.GameState.SelectedAnimals[pathId]))
        {
            Debug.LogError("PathMediator - No animal for id " + GameStateController.GameState.SelectedAnimals[pathId]);
            return _allAnimals[pathId];
        }

        return _allAnimals[GameStateController.GameState.SelectedAnimals[pathId]];
    }

    public static void AddAvailableAnimal(int animalId)
    {
        if (AssetLibrary.AssetExists("Animal_" + animalId))
        {
            GameObject animalRef = AssetLibrary.Load<GameObject>("Animal_" + animalId);
            if (animalRef == null)
            {
                return;
            }
            Animal anAnimal;
            anAnimal = animalRef.GetComponent<AnimalBuilder>().GetAnimal();
            // Dictionary.Add throws on an id that is already present, so each animal id can be
            // added only once.
            _allAnimals.Add(animalId, anAnimal);
        }
        else
        {
            Debug.LogError("PathMediator - No bundle for animal id " + animalId);
        }
    }
}
