/*
 * Turns the emission of three particle systems (move, boost, breakdown) on and off behind a
 * block/unblock gate. Each request is recorded per system. While blocked the request is only
 * stored, and UnblockEffectors replays the stored state. The gate starts blocked, so nothing emits
 * until UnblockEffectors is called. Awake adds a nested receiver to the object found by
 * FindObjectParent, and when that object receives OnTeleportCompleted the receiver calls Clear,
 * which restarts all three systems and forgets the stored requests.
 */
using System.Collections.Generic;
using UnityEngine;
using TalviNex.Utility;

namespace TalviNex
{
    public class BroomstickEffector : MonoBehaviour
    {
        [SerializeField] ParticleSystem _moveEffector;
        [SerializeField] ParticleSystem _boostEffector;
        [SerializeField] ParticleSystem _breakDownEffector;

        /// <summary>
        /// Holds the last play or stop request per particle system, so that unblocking restores
        /// exactly what was asked for while blocked.
        /// </summary>
        private readonly Dictionary<ParticleSystem, bool> _latestPlayRequests = new();

        private TeleportMessageReceiver _teleportMessageReceiver;
        private bool _canPlayEffectors = false;

        public ParticleSystem MoveEffector => _moveEffector;
        public ParticleSystem BoostEffector => _boostEffector;
        public ParticleSystem BreakDownEffector => _breakDownEffector;


        #region Message Funcs
        private void Awake()
        {
            var player = this.transform.FindObjectParent();

            if (player)
            {
                // The receiver is added to the found object, not to this one, so it gets messages
                // sent to that object. OnDestroy removes it again.
                _teleportMessageReceiver = player.gameObject.AddComponent<TeleportMessageReceiver>();
                _teleportMessageReceiver.Owner = this;
            }
        }

        private void OnDestroy()
        {
            if (_teleportMessageReceiver) { GameObject.Destroy(_teleportMessageReceiver); }
        }
        #endregion

        public void Clear()
        {
            // Stops and clears the live particles, then plays again. Emission stays as it was set,
            // so any visible output still follows the emission flag.
            void ClearParticle(ParticleSystem particle)
            {
                if (!particle) { return; }

                particle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                particle.Play();
            }

            ClearParticle(_moveEffector);
            ClearParticle(_boostEffector);
            ClearParticle(_breakDownEffector);

            // With no stored requests, a later UnblockEffectors leaves every emission flag
            // unchanged.
            _latestPlayRequests.Clear();
        }

        public void PlayOrStopMoveEffector(bool play) => PlayOrStopEffector(_moveEffector, play);

        public void PlayOrStopBoostEffector(bool play) => PlayOrStopEffector(_boostEffector, play);

        public void PlayOrStopBreakDownEffector(bool play) => PlayOrStopEffector(_breakDownEffector, play);

        public void StopAllEffectors()
        {
            PlayOrStopEffector(_moveEffector, false);
            PlayOrStopEffector(_boostEffector, false);
            PlayOrStopEffector(_breakDownEffector, false);
        }

        public void UnblockEffectors()
        {
            _canPlayEffectors = true;

            TrySetEmissionEnabled(_moveEffector);
            TrySetEmissionEnabled(_boostEffector);
            TrySetEmissionEnabled(_breakDownEffector);

            // Systems that have never been requested are skipped and keep their current emission
            // setting.
            void TrySetEmissionEnabled(ParticleSystem effector)
            {
                if (_latestPlayRequests.TryGetValue(effector, out bool canPlay))
                { SetEmissionEnabled(effector, canPlay); }
            }
        }

        public void BlockEffectors()
        {
            _canPlayEffectors = false;

            SetEmissionEnabled(_moveEffector, false);
            SetEmissionEnabled(_boostEffector, false);
            SetEmissionEnabled(_breakDownEffector, false);
        }

        /// <summary>
        /// The request is recorded even while blocked. Only the emission change is held back.
        /// </summary>
        private void PlayOrStopEffector(ParticleSystem effector, bool play)
        {
            _latestPlayRequests[effector] = play;

            if (!_canPlayEffectors) { return; }

            SetEmissionEnabled(effector, play);
        }

        private void SetEmissionEnabled(ParticleSystem effector, bool play)
        {
            // The emission module is a struct handle, so setting enabled on this copy still
            // changes the particle system.
            var emission = effector.emission;
            emission.enabled = play;
        }

        #region Tp Msg Receiver
        private class TeleportMessageReceiver : MonoBehaviour
        {
            public BroomstickEffector Owner;

            private void OnTeleportCompleted()
            {
                // The Owner check uses Unity's null test, which skips the call once the effector
                // has been destroyed.
                if (Owner) { Owner.Clear(); }
            }
        }
        #endregion
    }
}
