using UnityEngine;

/// <summary>
/// Chooses the animal shown in the animal view, and shows the overlay that points the player at
/// the tutorial animal's medal.
/// </summary>
public class BestiaryAnimalSelect : MonoBehaviour {
    /// <summary>
    /// Product id of the animal the bestiary tutorial points at.
    /// </summary>
    private const int _TUTORIAL_ANIMAL_ID = 21;

    // Hard references
    [SerializeField] private BestiaryAnimalDisplay _animalDisplay;
    [SerializeField] private BestiaryMedalContainer _medalContainer;
    [SerializeField] private GameObject _tutorialOverlay;

    /// <summary>
    /// Shows the animal with the given product id; the medal it was picked from plays the unlock
    /// animation if the animal is bought.
    /// </summary>
    public void SetDisplayIndex(int animalIndex, BestiaryMedal fromMedal) {
        _animalDisplay.SpawnAnimal(animalIndex, fromMedal);
    }

    /// <summary>
    /// Swaps the tutorial animal's medal for the tutorial medal and shows the overlay. Nothing is
    /// shown when that medal is not on the current page.
    /// </summary>
    public void ShowTutorial() {
        var medal = _medalContainer.ShowTutorial(_TUTORIAL_ANIMAL_ID);
        if (medal == null) {
            return;
        }

        _tutorialOverlay.SetActive(true);
    }

    public void RemoveTutorialOverlay() {
        _tutorialOverlay.SetActive(false);
    }
}
