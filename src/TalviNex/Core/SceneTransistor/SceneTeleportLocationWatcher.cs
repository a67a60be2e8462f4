/*
 * An empty component with no fields or behaviour.
 */
using UnityEngine;

namespace TalviNex.Core.SceneTransistor
{
    public class SceneTeleportLocationWatcher : MonoBehaviour
    {

    }
}
