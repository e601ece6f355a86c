/*
 * UI control for the watch model viewer. Init hands the models and the starting index to
 * AnimalCycle and builds one pip per model by cloning the template pip under the same parent.
 * Cycle moves the index with wraparound, updates the shown animal and highlights the matching pip.
 * Close returns to the bestiary landing state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

public class WatchControl : UiControl
{
    private int _index;
    private int _amount;
    public GameObject pip;

    private List<Image> _usedPips;
    public Sprite selectedPip;
    public Sprite unselectedPip;

    public void Init(List<WatchModelData> models, int startingIndex)
    {
        _index = startingIndex;
        _amount = models.Count;

        AnimalCycle.Instance.Init(models, _index);

        SpawnPips();
    }

    public void Close()
    {
        StateMachine.LoadNewState(new BestiaryState(BestiaryState.FromState.Landing));
    }

    public void Cycle(int direction)
    {
        _index += direction;

        // Any negative result goes to the last pip rather than wrapping by the step size. The
        // modulo then wraps past the end, so with 4 pips, index 3 plus 1 gives 0.
        if (_index < 0)
        {
            _index = _usedPips.Count - 1;
        }

        _index = _index % _usedPips.Count;

        AnimalCycle.Instance.UpdateAnimal(_index);

        SelectCurrentPip();
    }

    public void ToggleBase()
    {
        AnimalCycle.Instance.ToggleBase();
    }

    private void SpawnPips()
    {
        _usedPips = new List<Image>();

        // The template pip is reused as the first one, so _amount pips exist in total. With zero
        // models the list still holds one pip.
        _usedPips.Add(pip.GetComponent<Image>());

        for (int i = 1; i < _amount; ++i)
        {
            GameObject newPip = Instantiate(pip);
            newPip.transform.SetParent(pip.transform.parent, false);

            _usedPips.Add(newPip.GetComponent<Image>());
        }

        SelectCurrentPip();
    }

    private void SelectCurrentPip()
    {
        for (int i = 0; i < _usedPips.Count; ++i)
        {
            _usedPips[i].sprite = unselectedPip;
        }

        _usedPips[_index].sprite = selectedPip;
    }
}
