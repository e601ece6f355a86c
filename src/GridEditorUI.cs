/*
 * Switches the editor's panels on and off and exposes the input fields that GridEditorControl
 * reads. ClosePanels hides all four panel objects, so each Open method that calls it leaves
 * exactly one panel showing. Opening the save panel instead adds it to whatever is already shown,
 * sets input to idle mode 0 and toggles line display.
 */
using UnityEngine;
using UnityEngine.UI;


public class GridEditorUI : MonoBehaviour 
{
   public GridEditorControl gridEditorControl;

    public GameObject gridInitialiser;
    public InputField       widthInput;
    public InputField       heightInput;
	public InputField 		map;
	public InputField 		quest;
	public InputField 		level;

    public GameObject gridEditTools;
    public InputField globalIndex;

    public GameObject lineEditTools;
    public Image backingSprite;

    public GameObject savePanel;

    public InputField isTutorial;

    public void OpenAddPanel()
    {
        ClosePanels();
        gridEditTools.SetActive(true);
        gridEditorControl.ClearSolutionGuide();
    }

    public void OpenSavePanel()
    {
        savePanel.SetActive(true);
        gridEditorControl.SetSaveIndex();
        // Each call toggles, so opening the save panel twice flips line display back.
        gridEditorControl.ToggleActiveLines();
    }

    public void CloseSavePanel()
    {
        savePanel.SetActive(false);
    }

    public void ClosePanels()
    {

        gridInitialiser.SetActive(false);
        gridEditTools.SetActive(false);
        lineEditTools.SetActive(false);
        savePanel.SetActive(false);
    }

    public void OpenLineAddPanel()
    {

        ClosePanels();
        lineEditTools.SetActive(true);
    }


}
