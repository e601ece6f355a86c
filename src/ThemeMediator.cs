using System;
using ParseModule;

/// <summary>
/// The seasonal theme the game is dressed in, chosen by the server config.
/// </summary>
public static class ThemeMediator
{
    /// <summary>
    /// Config.Theme holds the index; Default is the one used outside any season.
    /// </summary>
    public enum Theme
    {
        Default,
        Christmas
    }

    /// <summary>
    /// The configured theme; an index the game does not know reads as Default.
    /// </summary>
    public static Theme Current
    {
        get
        {
            int theme = ConfigController.Config.Theme;
            return Enum.IsDefined(typeof(Theme), theme) ? (Theme)theme : Theme.Default;
        }
    }
}
