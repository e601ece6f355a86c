/// <summary>
/// Used on those menu items that are selectable.
/// </summary>
public interface IMultiSelectable
{

    /// <summary>
    /// Kept apart from Apply. Callers change Selected, then call Apply to show it on the parent.
    /// </summary>
    bool Selected
    {
        get;
        set;
    }

    ///To be used to apply the colour to the parent. i.e. overlay
    void Apply();
}
