using UnityEngine;
using UserInterface.System;

/// <summary>
/// The diary's category tabs: tapping one shows that category on the control and marks its tab.
/// </summary>
public class BestiaryTabGroup : MonoBehaviour {
    // Hard references
    [SerializeField] private BestiaryControl _control;
    [SerializeField] private GameObject[] _selectedMarkers;

    public void SelectIndex(int index) {
        for (var i = 0; i < _selectedMarkers.Length; i++) {
            _selectedMarkers[i].SetActive(i == index);
        }

        _control.SelectTab(index);
    }
}
