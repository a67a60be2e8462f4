/*
 * Disables an interactor collider while at least one mana flame overlaps this sign, then restores
 * its earlier enabled state when the last one leaves.
 */
using UnityEngine;

namespace TalviNex
{
    public class ManaFlammableWitchSign : MonoBehaviour, IManaFlammableObject
    {
        [SerializeField]
        private Collider2D _interactor;

        private int _manaFlameCount;
        private bool _state;

        public void OnEnter()
        {
            if (_manaFlameCount == 0)
            {
                _state = _interactor.enabled;
                _interactor.enabled = false;
            }

            _manaFlameCount++;
        }

        public void OnExit()
        {
            // Clamped at zero, so an extra OnExit cannot go negative; enter, enter, exit leaves 1,
            // and the collider stays disabled.
            _manaFlameCount = Mathf.Max(_manaFlameCount - 1, 0);

            if (_manaFlameCount == 0)
            {
                _interactor.enabled = _state;
            }
        }
    }
}
