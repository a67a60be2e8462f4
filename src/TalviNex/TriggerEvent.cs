/*
 * Turns 2D trigger contacts from colliders whose tag is in _tagMask into enter and exit
 * UnityEvents that carry the other GameObject. When simultaneous contacts are disabled, it tracks
 * only one collider at a time.
 */
using PixelCrushers;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class TriggerEvent : MonoBehaviour
    {
        [SerializeField] TagMask _tagMask = new TagMask() { m_tags = new[] { "Player", "Touchable" } };
        [Tooltip("여러 오브젝트의 동시 충돌 가능 여부")]
        [SerializeField] bool _allowSimultaneous = true;
        [SerializeField] private GameObjectUnityEvent _onTriggerEnter = new GameObjectUnityEvent();
        [SerializeField] private GameObjectUnityEvent _onTriggerExit = new GameObjectUnityEvent();

        private Collider2D _checkCollider;

        /// <summary>
        /// With simultaneous contacts disabled, only the first collider to enter is tracked until
        /// it exits.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!_tagMask.IsInTagMask(other.tag)) return;
            if (!_allowSimultaneous)
			{
                // A second collider that enters while one is tracked gets no enter event, so its
                // later exit is also ignored.
                if (_checkCollider == null)
                    _checkCollider = other;
                else
                    return;
			}
                
            _onTriggerEnter.Invoke(other.gameObject);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            // In single mode, the identity check runs before the tag check, so only the tracked
            // collider's exit frees the slot and fires the event.
            if (!_allowSimultaneous)
			{
                if (other.Equals(_checkCollider))
                    _checkCollider = null;
                else
                    return;
			}
                
            if (!_tagMask.IsInTagMask(other.tag)) return;
            _onTriggerExit.Invoke(other.gameObject);
        }
    }
}
