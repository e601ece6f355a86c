/*
 * Concrete Vuforia component inheriting CylinderTargetAbstractBehaviour unchanged, with no members
 * added.
 */
using UnityEngine;

namespace Vuforia
{
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
    } 
} // namespace Vuforia
