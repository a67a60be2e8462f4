/*
 * Declares a component with no fields or methods.
 */
using UnityEngine;

namespace TalviNex.Layered2DSystem
{
    public class Layered2DFixedObject : MonoBehaviour
    {
    }
}
