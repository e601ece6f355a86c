/*
 * Concrete Vuforia component using BackgroundPlaneAbstractBehaviour's behaviour without any
 * changes.
 */
using UnityEngine;

namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    } 
} // namespace Vuforia
