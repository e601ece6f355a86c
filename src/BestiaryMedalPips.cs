using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page dot per medal page; selecting a dot shows that page of medals. The dot in the prefab
/// is used as the first one and copied for the others.
/// </summary>
public class BestiaryMedalPips : MonoBehaviour {
    // Hard references
    [SerializeField] private BestiaryMedalContainer _medalContainer;
    [SerializeField] private GameObject _pip;
    [SerializeField] private Sprite _selectedPip;
    [SerializeField] private Sprite _unselectedPip;

    private readonly List<GameObject> _spawnedPips = new List<GameObject>();
    private int _selected = -1;

    /// <summary>
    /// Rebuilds the dots for count pages and shows the selected page. A single page shows no dots.
    /// </summary>
    public void SpawnPips(int count, int selected) {
        ClearPips();
        // Set first, so the copies made below take the same state.
        _pip.SetActive(count > 1);

        for (var i = 0; i < count; i++) {
            var newPip = i == 0 ? _pip : Instantiate(_pip);
            if (i > 0) {
                newPip.transform.SetParent(_pip.transform.parent, false);
                _spawnedPips.Add(newPip);
            }

            var pipIndex = i;
            var button = newPip.GetComponent<Button>();
            if (button != null) {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => SelectPip(pipIndex));
            }
        }

        _selected = -1;
        SelectPip(Mathf.Clamp(selected, 0, Mathf.Max(count - 1, 0)));
    }

    /// <summary>
    /// Shows the medals of the given page and marks its dot.
    /// </summary>
    public void SelectPip(int index) {
        if (index == _selected) {
            return;
        }

        _selected = index;
        SetPipSprite(_pip, index == 0);
        for (var i = 0; i < _spawnedPips.Count; i++) {
            SetPipSprite(_spawnedPips[i], index == i + 1);
        }

        _medalContainer.SelectPip(index);
    }

    private void SetPipSprite(GameObject pip, bool isSelected) {
        var image = pip.GetComponent<Image>();
        if (image == null) {
            return;
        }

        image.sprite = isSelected ? _selectedPip : _unselectedPip;
    }

    private void ClearPips() {
        for (var i = 0; i < _spawnedPips.Count; i++) {
            if (_spawnedPips[i] != null) {
                Destroy(_spawnedPips[i]);
            }
        }

        _spawnedPips.Clear();
    }
}
