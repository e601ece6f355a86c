using I2.Loc;
using UnityEngine;

/// <summary>
/// Chooses the language the game's texts are shown in.
/// </summary>
public static class LanguageGlobal
{
    private static bool _detected;

    /// <summary>
    /// Takes the device's language, once a run unless force is set, so a language chosen later in
    /// the run is not overwritten by the next start-up.
    /// </summary>
    public static void AutoDetect(bool force)
    {
        if (_detected && !force)
        {
            return;
        }
        _detected = true;
        LocalizationManager.CurrentLanguage = Application.systemLanguage.ToString();
    }
}
