// Stand-in for I2 Localization's LocalizationManager: keeps the list of language sources and the current language it is given.
using System.Collections.Generic;

namespace I2.Loc
{
    /// <summary>The language sources in use; ScriptLocalization reads its terms from the terms file, not from these.</summary>
    public static class LocalizationManager
    {
        public static List<LanguageSource> Sources { get; set; } = new List<LanguageSource>();

        /// <summary>The language the game asked for; the terms file is the same whatever it is.</summary>
        public static string CurrentLanguage { get; set; } = "English";

        public static void AddSource(LanguageSource source)
        {
            Sources.Add(source);
        }
    }
}
