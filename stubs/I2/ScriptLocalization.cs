// Stand-in for I2 Localization's ScriptLocalization: a term's text comes from the "I2Terms" text asset in Resources, else the term itself.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Looks terms up in the text asset "I2Terms" (Resources.Load&lt;TextAsset&gt;), which holds one
    /// "TERM = text" line a term; "\n" in a text stands for a line break, and lines without "="
    /// are skipped. A term the file lacks, or every term when there is no file, reads as itself.
    /// </summary>
    public static class ScriptLocalization
    {
        private const string _termsAsset = "I2Terms";

        private static TextAsset _loadedAsset;
        private static Dictionary<string, string> _terms = new Dictionary<string, string>();

        public static string Get(string term)
        {
            string text;
            if (term != null && Terms().TryGetValue(term, out text))
            {
                return text;
            }
            return term;
        }

        /// <summary>The parsed terms, read again whenever Resources hands out another asset (after a reload or a new data path).</summary>
        private static Dictionary<string, string> Terms()
        {
            TextAsset asset = Resources.Load<TextAsset>(_termsAsset);
            if (!ReferenceEquals(asset, _loadedAsset))
            {
                _loadedAsset = asset;
                _terms = new Dictionary<string, string>();
                if (asset != null)
                {
                    foreach (string line in asset.text.TrimStart('\uFEFF').Split('\n'))
                    {
                        int equals = line.IndexOf('=');
                        if (equals > 0)
                        {
                            _terms[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
                        }
                    }
                }
            }
            return _terms;
        }
    }
}
