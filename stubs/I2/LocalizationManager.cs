// Stand-in for I2 Localization's LocalizationManager: keeps the list of language sources it is given.
using System.Collections.Generic;

namespace I2.Loc
{
    /// <summary>The language sources in use; ScriptLocalization reads its terms from the terms file, not from these.</summary>
    public static class LocalizationManager
    {
        public static List<LanguageSource> Sources { get; set; } = new List<LanguageSource>();

        public static void AddSource(LanguageSource source)
        {
            Sources.Add(source);
        }
    }
}
