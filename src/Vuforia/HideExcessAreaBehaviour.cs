/*
 * Concrete Vuforia component inheriting HideExcessAreaAbstractBehaviour unchanged, with no added
 * members.
 */
using UnityEngine;

namespace Vuforia
{
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {       
    } // class 
} // namespace Vuforia
