using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.Core.EventTriggerArea
{
    /// <summary>
    /// The area of a moving platform: bodies attached to it are carried along by however far the platform's
    /// body moved each physics step. A body with an allowed tag is attached when it is in the trigger and
    /// detached when it leaves, unless RestrictEscape holds it; others attach and detach it by hand.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class MovingPlatformArea : MonoBehaviour
    {
        [SerializeField] private string[] _allowedTags = { "Player" };

        /// <summary>
        /// While set, bodies leaving the trigger stay attached.
        /// </summary>
        public bool RestrictEscape;

        public event Action<Rigidbody2D, Collider2D> OnAttached;
        public event Action<Rigidbody2D, Collider2D> OnDetached;

        private readonly Dictionary<Rigidbody2D, Collider2D> _attachedBodies = new Dictionary<Rigidbody2D, Collider2D>();
        private Rigidbody2D _rigidbody;
        private Vector2 _lastPosition;

        public Rigidbody2D Rigidbody => _rigidbody ? _rigidbody : _rigidbody = GetComponent<Rigidbody2D>();
        public int AttachedBodyCount => _attachedBodies.Count;

        private void OnEnable() => _lastPosition = Rigidbody.position;

        private void OnDisable() => DetachAll();

        private void FixedUpdate()
        {
            var position = Rigidbody.position;
            var delta = position - _lastPosition;
            _lastPosition = position;
            if (delta == Vector2.zero)
                return;

            foreach (var body in _attachedBodies.Keys.ToList())
            {
                if (body)
                    body.position += delta;
                else
                    _attachedBodies.Remove(body);
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            var body = other.attachedRigidbody;
            if (body && !_attachedBodies.ContainsKey(body) && _allowedTags.Contains(body.tag))
                Attach(other);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!RestrictEscape && other.attachedRigidbody && _allowedTags.Contains(other.attachedRigidbody.tag))
                Detach(other);
        }

        public bool IsAttached(Collider2D other) => other && other.attachedRigidbody && _attachedBodies.ContainsKey(other.attachedRigidbody);

        public void Attach(Collider2D other)
        {
            var body = other ? other.attachedRigidbody : null;
            if (!body || _attachedBodies.ContainsKey(body))
                return;

            _attachedBodies.Add(body, other);
            OnAttached?.Invoke(body, other);
        }

        public void Detach(Collider2D other)
        {
            if (other)
                Detach(other.attachedRigidbody);
        }

        public void Detach(Rigidbody2D body)
        {
            if (!body || !_attachedBodies.TryGetValue(body, out var collider))
                return;

            _attachedBodies.Remove(body);
            OnDetached?.Invoke(body, collider);
        }

        private void DetachAll()
        {
            foreach (var body in _attachedBodies.Keys.ToList())
                Detach(body);
        }
    }
}
