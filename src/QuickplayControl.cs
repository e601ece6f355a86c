using UnityEngine;
using UnityEngine.UI;
using UserInterface.System;

/// <summary>
/// The quickplay menu: one button per pack on offer, in pack order, then the bestiary and the way
/// back to the landing screen. A pack button opens that pack through OpenPack.
/// </summary>
public class QuickplayControl : UiControl
{
    private const string _PACK_BUTTON_RESOURCE = "QuickplayPackButton";

    [SerializeField]
    private Transform _packContainer;

    private void Start()
    {
        GameObject prefab = Resources.Load<GameObject>(_PACK_BUTTON_RESOURCE);
        if (prefab == null)
        {
            Debug.LogError("Could not find the quickplay pack button in resources!");
            return;
        }

        for (int i = 0; i < QuickplayMediator.PackCount; i++)
        {
            int pack = i;
            GameObject button = Instantiate(prefab);
            button.name = "Pack" + i;
            button.GetComponent<Button>().onClick.AddListener(() => OpenPack(pack));
            button.transform.SetParent(_packContainer, false);
            Text label = button.GetComponentInChildren<Text>();
            if (label != null)
            {
                label.text = QuickplayMediator.GetPackName(i);
            }
        }
    }

    public void OpenPack(int pack)
    {
        StateMachine.LoadNewState(new QuickplayPackState(pack));
    }

    public void OpenBestiary()
    {
        StateMachine.LoadNewState(new BestiaryState(BestiaryState.FromState.Quickplay));
    }

    public void BackToMenu()
    {
        StateMachine.LoadNewState(new SplashState());
    }
}
