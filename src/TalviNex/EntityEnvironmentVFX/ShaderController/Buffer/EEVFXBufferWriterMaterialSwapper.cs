/*
 * Marker component with no behaviour; its attributes require a Renderer and an IEEVFXTargetable
 * alongside it.
 */
namespace TalviNex.EntityEnvironmentVFX.ShaderController.Buffer
{
    using UnityEngine;

    [ExecuteAlways]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(IEEVFXTargetable))]
    [RequireComponent(typeof(Renderer))]
    public class EEVFXBufferWriterMaterialSwapper : MonoBehaviour
    {
    }
}
