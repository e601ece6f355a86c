using System.Collections.Generic;
using Purchasing;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

/// <summary>
/// The tabs along the edge of the book: one per terrain in the animal view, one per entry of the
/// chosen category in the diary. Tapping a tab selects that book tab on the control.
/// </summary>
public class BestiaryBookTabGroup : MonoBehaviour {
    // Hard references
    [SerializeField] private BestiaryControl _control;
    [SerializeField] private GameObject _tabPrefab;
    [SerializeField] private Transform _tabParent;
    [SerializeField] private Color _selectedColor = Color.white;
    [SerializeField] private Color _unselectedColor = new Color(0.8f, 0.8f, 0.8f, 1f);
    [SerializeField] private Color _lockedColor = new Color(0.4f, 0.4f, 0.4f, 1f);

    private readonly List<GameObject> _tabs = new List<GameObject>();
    private readonly List<bool> _tabLocked = new List<bool>();
    private int _selected;

    /// <summary>
    /// Marks the tab and shows that book tab on the control.
    /// </summary>
    public void SelectIndex(int index) {
        _selected = index;
        UpdateTabColors();
        _control.SelectBookTab(index);
    }

    /// <summary>
    /// One tab per terrain path of the animal products, showing the control's terrain sprite. The
    /// first tab is selected, as the control starts a new view on book tab 0.
    /// </summary>
    public void SpawnTerrainTabs() {
        ClearTabs();

        var terrainCount = 0;
        var animals = ProductList.AnimalProducts;
        for (var i = 0; i < animals.Count; i++) {
            terrainCount = Mathf.Max(terrainCount, animals[i].Path + 1);
        }

        for (var i = 0; i < terrainCount; i++) {
            SpawnTab(i, _control.GetTerrainSprite(i), false);
        }

        _selected = 0;
        UpdateTabColors();
    }

    /// <summary>
    /// One tab per entry of the diary category, showing the entry's icon; entries the player has
    /// not unlocked yet are greyed out.
    /// </summary>
    public void SpawnDiaryTabs(int category) {
        ClearTabs();

        var entryCount = BestiaryData.GetEntryCount(category);
        for (var i = 0; i < entryCount; i++) {
            var entry = BestiaryData.GetEntry(category, i);
            SpawnTab(i, Resources.Load<Sprite>(entry.iconResource), !entry.IsUnlocked);
        }

        _selected = Mathf.Clamp(_selected, 0, Mathf.Max(entryCount - 1, 0));
        UpdateTabColors();
    }

    private void SpawnTab(int index, Sprite icon, bool isLocked) {
        var tab = Instantiate(_tabPrefab);
        tab.transform.SetParent(_tabParent, false);
        tab.name = "BookTab_" + index;
        tab.SetActive(true);

        var image = tab.GetComponent<Image>();
        if (image != null && icon != null) {
            image.sprite = icon;
        }

        var button = tab.GetComponent<Button>();
        if (button != null) {
            button.onClick.AddListener(() => SelectIndex(index));
        }

        _tabs.Add(tab);
        _tabLocked.Add(isLocked);
    }

    private void UpdateTabColors() {
        for (var i = 0; i < _tabs.Count; i++) {
            var image = _tabs[i].GetComponent<Image>();
            if (image == null) {
                continue;
            }

            if (_tabLocked[i]) {
                image.color = _lockedColor;
            } else {
                image.color = i == _selected ? _selectedColor : _unselectedColor;
            }
        }
    }

    private void ClearTabs() {
        for (var i = 0; i < _tabs.Count; i++) {
            if (_tabs[i] != null) {
                Destroy(_tabs[i]);
            }
        }

        _tabs.Clear();
        _tabLocked.Clear();
    }
}
