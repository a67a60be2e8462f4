/*
 * Spawns a copy of the effect prefab at this object's position on every enable and destroys that
 * copy on disable.
 */
using UnityEngine;

namespace TalviNex
{
    public class EffectPlayerOnEnable : MonoBehaviour
    {
        [SerializeField] GameObject _effectPrefab;
        Object _effect;

        void OnEnable()
        {
            _effect = Instantiate(_effectPrefab, transform.position, Quaternion.identity);
        }

        void OnDisable()
        {
            Destroy(_effect);
        }
    }
}
