/*
 * Popup that takes a LevelData in its constructor and hands it to its control.
 */
using UserInterface.System;

public class CompletedRoadblockPopup
    : Popup
{
    private readonly LevelData _data;
    public CompletedRoadblockPopup(LevelData data)
    {
        _data = data;
    }

    protected override string UiToLoad
    {
        get { return "CompletedRoadblockPopup"; }
    }

    public override void Begin()
    {
        base.Begin();
        // The control is looked up only after base.Begin has run, and if none is found SetData is
        // never called.
        var controller = GetControl<CompletedRoadblockPopupControl>();
        if (controller == null)
        {
            return;
        }
        controller.SetData(_data);
    }
}
