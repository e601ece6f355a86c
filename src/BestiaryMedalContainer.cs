/*
 * Lays out one category's animals as medals in fixed slots, a page at a time. SpawnCategory keeps
 * the products whose Path equals the category index, and SpawnMedals works out the page count and
 * the starting page and passes them to the pip container. SelectPip then destroys the current
 * medals and creates up to six medals for the chosen page. _spawnedMedals runs parallel to
 * _medalLocations: slot i holds the medal placed at location i. Init loads the prefab and sizes
 * that array once, and every entry point calls it, so calls made before Start still work. The
 * tutorial methods swap the medal in one slot for another prefab while keeping its animal.
 */
using System.Collections.Generic;
using Purchasing;
using UnityEngine;
using UserInterface.System;

public class BestiaryMedalContainer : MonoBehaviour {
    private const string _MEDAL_RESOURCE = "BestiaryMedal"; // Key for loading medal resource
    private const string _MEDAL_RESOURCE_TUTORIAL = "BestiaryMedalTutorial";
    /// <summary>
    /// SelectPip creates at most this many medals; if there are fewer locations, CreateMedal
    /// returns null for the medals that do not fit.
    /// </summary>
    private const int _MEDALS_PER_PAGE = 6;
    
    // Hard references
    [SerializeField] private Transform[] _medalLocations;
    [SerializeField] private Sprite[] _medalSprites;
    [SerializeField] private BestiaryAnimalSelect _animalSelect;
    [SerializeField] private BestiaryMedalPips _pipContainer;
    [SerializeField] private BestiaryAnimalDisplay _animalDisplay;

    // Display references
    private bool _isInit;
    private BestiaryMedal[] _spawnedMedals;
    private int _category;
    
    private List<AnimalProduct> _categoryAnimals;
    private BestiaryMedal _medalResource;
    private int _currentPage = -1;
	
    // Init 
	private void Start() {
        Init();
    }

    private void Init() {
        // Guard that makes Init idempotent, so the prefab loads once and the slot array is not
        // rebuilt.
        if (_isInit) {
            return;
        }

        _isInit = true;

        SizeMedalArray();
        _medalResource = Resources.Load<BestiaryMedal>(_MEDAL_RESOURCE);
    }

    // Medal sprites
    public Sprite GetMedalSprite(int index) {
        // Out-of-range rarities fall back to the nearest sprite; for example, a rarity of 7 with 4
        // sprites uses index 3.
        index = Mathf.Clamp(index, 0, _medalSprites.Length - 1);
        return _medalSprites[index];
    }

    // Spawning
    public void SpawnCategory(int index) {
        Init();
        ClearMedals();

        _category = index;
        
        var allAnimals = ProductList.AnimalProducts;
        _categoryAnimals = new List<AnimalProduct>();
        for (var i = 0; i < allAnimals.Count; i++) {
            // A category is the set of animals whose Path equals the category index.
            if (allAnimals[i].Path != index) {
                continue;
            }

            _categoryAnimals.Add(allAnimals[i]);
        }

        // SpawnMedals creates no medals itself; it only sets up the pips.
        SpawnMedals();
    }
    
    private BestiaryMedal CreateMedal(AnimalProduct animal) {
        // Init
        Init();

        // Finds the first empty slot; -1 means every slot is already taken.
        var medalLocationIndex = -1;
        for (var i = 0; i < _spawnedMedals.Length; i++) {
            if (_spawnedMedals[i] != null) {
                continue;
            }

            medalLocationIndex = i;
            break;
        }

        // Index error check
        if (medalLocationIndex < 0 || medalLocationIndex >= _spawnedMedals.Length) {
            return null;
        }

        // Add medal
        var newMedal = MainCanvas.Add<BestiaryMedal>(_medalResource,
            _medalLocations[medalLocationIndex],
            "BMedal_" + medalLocationIndex, true);

        if (newMedal == null) {
            return null;
        }

        // The medal is stored in its slot before Init, so the container can find it by slot during
        // that call.
        _spawnedMedals[medalLocationIndex] = newMedal;
        newMedal.Init(animal, this);
        return newMedal;
    }

    private void ClearMedals() {
        Init();

        if (_spawnedMedals == null) {
            return;
        }
        
        for (var i = 0; i < _spawnedMedals.Length; i++) {
            if (_spawnedMedals[i] == null) {
                continue;
            }

            // Destroy takes effect later in the frame, but the slot is set to null at once, so
            // CreateMedal can reuse it right away.
            Destroy(_spawnedMedals[i].gameObject);
            _spawnedMedals[i] = null;
        }
    }

    private void SizeMedalArray(bool force = false) {
        if (_spawnedMedals != null && force == false) {
            return;
        }

        // The array length equals the number of locations, so a slot index is always a valid
        // location index.
        _spawnedMedals = new BestiaryMedal[_medalLocations.Length];
    }

    // Selecting medals
    public void SelectAnimal(AnimalProduct animal, BestiaryMedal fromMedal) {
        _animalSelect.SetDisplayIndex(animal.UniqueId, fromMedal);
    }

    public BestiaryMedal GetMedalFromIndex(int index) {
        for (var i = 0; i < _spawnedMedals.Length; i++) {
            // Returns the first medal whose animal UniqueId matches, or null.
            if (_spawnedMedals[i] != null && _spawnedMedals[i].GetAnimalIndex() == index) {
                return _spawnedMedals[i];
            }
        }

        return null;
    }

    public void CheckSelected(int currentUp) {
        if (_spawnedMedals == null) {
            return;
        }

        for (var i = 0; i < _spawnedMedals.Length; i++) {
            if (_spawnedMedals[i] == null) {
                continue;
            }

            _spawnedMedals[i].CheckSelected(currentUp);
        }
    }

    // Spawn medals
    private void SpawnMedals(int page = -1) {
        // State logic
        var bestiaryState = StateMachine.State as BestiaryState;
        if (bestiaryState == null) {
            return;
        }

        // Figure out paging state
        if (page < 0) {
            // In this method, SelectedAnimals is indexed by category and gives that category's
            // selected animal id.
            var selectedAnimalInCategory = bestiaryState.SelectedAnimals[_category];

            // Find which page to begin with
            var pageToLoad = 0;

            var categoryAnimalCount = _categoryAnimals.Count;
            for (var i = 0; i < categoryAnimalCount; i++) {
                if (_categoryAnimals[i].UniqueId != selectedAnimalInCategory) {
                    continue;
                }

                pageToLoad = i;
                break;
            }

            // The selected animal's position becomes a page number; for example, position 13 / 6 =
            // page 2. If the animal is not in the list, page 0 is used.
            pageToLoad = pageToLoad / _MEDALS_PER_PAGE;
            page = pageToLoad;
        }
        
        var lastAnimalIndex = Mathf.Max(_categoryAnimals.Count - 1, 0);
        // For example, 13 animals give last index 12, so 12 / 6 + 1 = 3 pages; an empty category
        // still gets 1 page because of Mathf.Max.
        var totalPageCount = (lastAnimalIndex / _MEDALS_PER_PAGE) + 1;

        _pipContainer.SpawnPips(totalPageCount, page);
    }

    public void SelectPip(int index) {
        ClearMedals();

        // Page 2 starts at index 12 and covers 12–17, stopping early when the category runs out.
        var startIndex = index * _MEDALS_PER_PAGE;
        for (var i = 0; i < _MEDALS_PER_PAGE; i++) {
            var workingIndex = i + startIndex;
            if (workingIndex >= _categoryAnimals.Count) {
                break;
            }

            CreateMedal(_categoryAnimals[workingIndex]);
        }

        // Restores the selected icon for the animal now shown in the display.
        CheckSelected(_animalDisplay.GetCurrentId());
    }

    public void PlayUnlockAnimation() {
        _animalDisplay.PlayUnlockAnimation();
    }

    public BestiaryMedal ShowTutorial(int animalIndex) {
        AnimalProduct animalProduct = null;
        int index = -1;
        for (var i = 0; i < _spawnedMedals.Length; i++) {
            // Finds the slot that holds the animal with the given id; the tutorial medal will take
            // that slot's location.
            if (_spawnedMedals[i] == null || _spawnedMedals[i].GetAnimalIndex() != animalIndex) { continue; }
            animalProduct = _spawnedMedals[i].GetAnimal();
            index = i;
            break;
        }

        if (animalProduct == null) { return null; }
        if (index < 0) { return null; }

        var resource = Resources.Load<BestiaryMedal>(_MEDAL_RESOURCE_TUTORIAL);
        if (resource == null) { return null; }

        var newMedal = MainCanvas.Add<BestiaryMedal>(resource,
            _medalLocations[index],
            "BMedal_" + index + "_Tutorial", true);

        if (newMedal == null) {
            return null;
        }

        // The old medal is destroyed only after the tutorial medal has been created, so a failed
        // Add leaves the slot unchanged.
        if (_spawnedMedals[index] != null) {
            Destroy(_spawnedMedals[index].gameObject);
        }

        _spawnedMedals[index] = newMedal;
        newMedal.Init(animalProduct, this);
        return newMedal;
    }

    public void RemoveTutorialOverlay(AnimalProduct animal) {
        // The overlay is always removed, even when the animal is null or has no medal on this
        // page.
        _animalSelect.RemoveTutorialOverlay();
        if (animal == null) { return; }
        int index = -1;
        for (var i = 0; i < _spawnedMedals.Length; i++) {
            if (_spawnedMedals[i] == null || _spawnedMedals[i].GetAnimalIndex() != animal.UniqueId) { continue; }
            index = i;
            break;
        }
        if (index < 0) { return; }

        if (_medalResource == null) { return; }
        var newMedal = MainCanvas.Add<BestiaryMedal>(_medalResource,
            _medalLocations[index],
            "BMedal_" + index, true);
        if (newMedal == null) { return; }
        if (_spawnedMedals[index] != null) {
            Destroy(_spawnedMedals[index].gameObject);
        }
        _spawnedMedals[index] = newMedal;
        newMedal.Init(animal, this);
        // The regular medal that replaces the tutorial one is shown as the one being looked at.
        newMedal.SetSelected(true, true);
    }
}
