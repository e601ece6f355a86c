/*
 * Opens the store page from the config, both from the update button and when escape is pressed.
 */
using UnityEngine;

public class OldVersionPopupControl : AnimatedPopupControl
{
	public void OpenUpdate()
    {
        Application.OpenURL( ParseModule.ConfigController.Config.StoreUrl );
    }

    public override void Escape()
    {
        OpenUpdate();
    }

}
