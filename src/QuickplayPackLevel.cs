/*
 * Drives one level button on a quickplay pack page. UpdateData stores the pack, subpack and level
 * indices and refreshes the shown number and flowers, and PlayLevel later uses those same stored
 * indices to start that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickplayPackLevel : MonoBehaviour
{
    [SerializeField, Header ("Level Text")]
    private Text _levelText;

    [SerializeField, Header ("Completion Display")]
    private GameObject _halfFlower;
    [SerializeField]
    private GameObject _fullFlower;


    private int _displayIndex;
    private int _packIndex;
    private int _subPackIndex;
    private int _levelIndex;

    public void UpdateData(int level, int pack, int subpack, int displayIndex)
    {
        _packIndex = pack;
        _subPackIndex = subpack;
        _displayIndex = displayIndex;
        _levelIndex = level;
        UpdateIndex ();
    }

    private void UpdateIndex()
    {
        UpdateLevelText (_displayIndex);
        UpdateStars (QuickplayMediator.GetLevelStars (_packIndex, _subPackIndex, _levelIndex));
    }

    private void UpdateStars(int stars)
    {
        // Zero stars hides both flowers, one star shows the half flower, and two or more show the
        // full one.
        _halfFlower.SetActive(stars == 1);
        _fullFlower.SetActive(stars > 1);
    }

    private void UpdateLevelText(int index)
    {
        if(_levelText == null)
            return;

        // Shown numbers are one-based, so display index 0 reads "1".
        _levelText.text = (index+1).ToString();
    }

    public void PlayLevel()
    {
        LevelData data = new LevelData(_packIndex, _subPackIndex, _levelIndex, true);
        UserInterface.System.StateMachine.LoadNewState(new GameState(data));
    }
}
