/*
 * Empty component that needs a ParticleSystem and allows one instance per object.
 */
#region Using Directives

using UnityEngine;



#endregion

namespace ShapeFX
{
    [RequireComponent(typeof(ParticleSystem))]
    [DisallowMultipleComponent]
    public class ShFX_Variants : MonoBehaviour
    {
        #region Members



        #endregion
    }
}
