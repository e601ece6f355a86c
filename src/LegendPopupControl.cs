using UnityEngine;
using UserInterface.System;
using ParseModule;

public class LegendPopupControl : AnimatedPopupControl
{
    /// <summary>
    /// Animal groups container
    /// </summary>
    [SerializeField] GameObject[] _animals;

    /// <summary>
    /// The unlock more new animals text
    /// </summary>
    [SerializeField] GameObject _unlockMore;

    public override void BeginPopup()
    {
        base.BeginPopup();

        // Assumes the current state is a GameState; any other state gives null and the next line
        // throws.
        GameState state = StateMachine.State as GameState;

        if (state.LevelData.isFreeplay == false)
        {
            // In freeplay every animal group stays as laid out in the scene.
            HideUnseenAnimals();
        }
    }

    /// <summary>
    /// Hide unseen animals and show them if they are valid for the current progress
    /// </summary>
    private void HideUnseenAnimals()
    {
        int introduced = GameStateController.GameState.IntroducedAnimals;

        for (int i = 0; i < _animals.Length; i++)
        {
            // Groups are ordered by introduction: with 3 introduced, indexes 0 to 2 show and the
            // rest hide.
            _animals[i].SetActive(i < introduced);
        }

        // The unlock hint shows only while some group is still hidden.
        _unlockMore.SetActive(introduced < _animals.Length);
    }
}
