// Stand-in for I2 Localization's LanguageSource component: a marker the localisation bundle carries; it holds no terms.
using UnityEngine;

namespace I2.Loc
{
    /// <summary>The component a localisation object carries; this host reads terms from the terms file instead.</summary>
    public class LanguageSource : MonoBehaviour
    {
    }
}
