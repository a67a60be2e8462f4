/*
 * Switches every assigned 2D light on or off by toggling its GameObject; empty array slots are
 * skipped, so unassigned entries do not throw.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex
{
    public class LightController : MonoBehaviour
    {
        [SerializeField] private Light2D[] _lights;

        public void TurnOn()
        {
            foreach (var zoneLight in _lights)
            {
                if (zoneLight == null) continue;
                zoneLight.gameObject.SetActive(true);
            }
        }

        public void TurnOff()
        {
            foreach (var zoneLight in _lights)
            {
                if (zoneLight == null) continue;
                zoneLight.gameObject.SetActive(false);
            }
        }
    }
}
