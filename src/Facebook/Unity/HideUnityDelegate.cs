namespace Facebook.Unity
{
    /// <summary>
    /// Delegate for hide unity calls.
    /// </summary>
    /// <param name="isUnityShown">
    /// Flag indicating if unity is about to be shown or hidden.
    /// </param>
    public delegate void HideUnityDelegate(bool isUnityShown);
}
