using I2.Loc;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

/// <summary>
/// Turns the book to a page: the medals of one terrain with its selected animal, or one diary
/// entry of a category, shown when the player has the stars for it.
/// </summary>
public class BestiaryPageFlipper : MonoBehaviour {
    // Hard references
    [SerializeField] private GameObject _animalPage;
    [SerializeField] private GameObject _diaryPage;
    [SerializeField] private BestiaryMedalContainer _medalContainer;
    [SerializeField] private BestiaryAnimalSelect _animalSelect;
    [SerializeField] private Animator _flipAnimator;

    // Diary page
    [SerializeField] private Text _categoryTitle;
    [SerializeField] private Text _entryTitle;
    [SerializeField] private Text _entryDescription;
    [SerializeField] private Transform _leftPanelParent;
    [SerializeField] private Image _rightImage;
    [SerializeField] private GameObject _lockedDisplay;
    [SerializeField] private Text _starRequirement;

    private GameObject _leftPanel;

    /// <summary>
    /// Shows the entry of the category; an entry index past the category's last entry shows the
    /// last entry.
    /// </summary>
    public void DisplayDiary(int category, int entryIndex) {
        _animalPage.SetActive(false);
        _diaryPage.SetActive(true);
        Flip();

        _categoryTitle.text = ScriptLocalization.Get(BestiaryData.GetCategoryName(category));

        var entryCount = BestiaryData.GetEntryCount(category);
        var entry = BestiaryData.GetEntry(category, Mathf.Clamp(entryIndex, 0, Mathf.Max(entryCount - 1, 0)));
        var isUnlocked = entry.IsUnlocked;

        _lockedDisplay.SetActive(!isUnlocked);
        _rightImage.gameObject.SetActive(isUnlocked);
        ClearLeftPanel();

        if (!isUnlocked) {
            _entryTitle.text = string.Empty;
            _entryDescription.text = string.Empty;
            _starRequirement.text = entry.starRequirement.ToString();
            return;
        }

        _entryTitle.text = ScriptLocalization.Get(entry.name);
        _entryDescription.text = ScriptLocalization.Get(entry.description);
        _rightImage.sprite = Resources.Load<Sprite>(entry.rightResource);
        SpawnLeftPanel(entry.leftResource);
    }

    /// <summary>
    /// Shows the medals of the terrain and the animal selected for it, or its first animal when
    /// none of its animals is selected.
    /// </summary>
    public void DisplayAnimal(int path) {
        _diaryPage.SetActive(false);
        _animalPage.SetActive(true);
        Flip();

        _medalContainer.SpawnCategory(path);

        var animalId = FindDisplayAnimal(path);
        if (animalId < 0) {
            return;
        }

        _animalSelect.SetDisplayIndex(animalId, _medalContainer.GetMedalFromIndex(animalId));
    }

    private int FindDisplayAnimal(int path) {
        var selectedId = -1;
        var state = StateMachine.State as BestiaryState;
        if (state != null && state.SelectedAnimals != null && path >= 0 && path < state.SelectedAnimals.Count) {
            selectedId = state.SelectedAnimals[path];
        }

        var firstId = -1;
        var animals = ProductList.AnimalProducts;
        for (var i = 0; i < animals.Count; i++) {
            if (animals[i].Path != path) {
                continue;
            }

            if (animals[i].UniqueId == selectedId) {
                return selectedId;
            }

            if (firstId < 0) {
                firstId = animals[i].UniqueId;
            }
        }

        return firstId;
    }

    private void Flip() {
        if (_flipAnimator != null) {
            _flipAnimator.SetTrigger("Flip");
        }
    }

    /// <summary>
    /// The entry's left art is a panel prefab, looked up in the asset bundles first, then in
    /// Resources.
    /// </summary>
    private void SpawnLeftPanel(string resource) {
        if (string.IsNullOrEmpty(resource)) {
            return;
        }

        var prefab = ParseModule.AssetLibrary.AssetExists(resource)
            ? ParseModule.AssetLibrary.Load<GameObject>(resource)
            : Resources.Load<GameObject>(resource);
        if (prefab == null) {
            return;
        }

        _leftPanel = Instantiate(prefab);
        _leftPanel.transform.SetParent(_leftPanelParent, false);
    }

    private void ClearLeftPanel() {
        if (_leftPanel == null) {
            return;
        }

        Destroy(_leftPanel);
        _leftPanel = null;
    }
}
