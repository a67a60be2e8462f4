using System.Collections;
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Holds UI input off for a moment after a menu opens, so the press that opened it does not
    /// also answer it. The delay runs in real time on the menu that applies it.
    /// </summary>
    public class DelayForSeconds
    {
        private MonoBehaviour _owner;
        private Coroutine _coroutine;

        // True while the delay runs: the menus ignore submit and cancel then.
        public static implicit operator bool(DelayForSeconds delay) => delay != null && delay._coroutine != null;

        public void Apply(MonoBehaviour owner, float seconds)
        {
            Release(_owner);
            if (!owner || !owner.isActiveAndEnabled || seconds <= 0f) return;

            _owner = owner;
            SetUIInput(false);
            _coroutine = owner.StartCoroutine(Delay(seconds));
        }

        /// <summary>
        /// Ends the delay early; only the menu that applied it can end it.
        /// </summary>
        public void Release(MonoBehaviour owner)
        {
            if (_coroutine == null || owner != _owner) return;

            if (_owner) _owner.StopCoroutine(_coroutine);
            _coroutine = null;
            _owner = null;
            SetUIInput(true);
        }

        private IEnumerator Delay(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
            _coroutine = null;
            _owner = null;
            SetUIInput(true);
        }

        private static void SetUIInput(bool enabled)
        {
            var module = Manager.Get<GameInputManager>().UIInputModule;
            if (module) module.enabled = enabled;
        }
    }
}
