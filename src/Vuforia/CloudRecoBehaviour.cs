/*
 * Concrete Vuforia component inheriting all of CloudRecoAbstractBehaviour unchanged, adding no
 * members.
 */
using UnityEngine;

namespace Vuforia
{
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
    } //CloudRecoBehaviour
} //Vuforia
