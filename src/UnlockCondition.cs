/**
 * The progression that a node/level must be unlocked by.
 */

using UnityEngine;

public enum UnlockCondition
{
    /// <summary>
    /// Map level reached.
    /// </summary>
    Map,
    Quest,
    StarsAdv,
    StarsQP,
    /// <summary>
    /// None and Implicit are distinct. Implicit, not None, is the default for level 1.
    /// </summary>
    None,
    /// <summary>
    /// Implies the functionality for marking next levels as playable.
    /// Default for level 1
    /// </summary>
    Implicit,
}
