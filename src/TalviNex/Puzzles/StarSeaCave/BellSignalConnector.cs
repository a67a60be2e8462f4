/*
 * Relays bell signals within one puzzle root. On enable it registers as the receiver of every
 * BellTower under the root, including inactive ones, and connects every BellSignalGate there as
 * its own receiver, so each bell signal reaches all the gates. It counts the signals it receives,
 * and for normal signals it shows a localized system message formatted with that count. Disabling
 * undoes both connections and resets the count. The execution order of -91 runs its Awake and
 * OnEnable before those of default-order scripts.
 */
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.ContentDatabase.Puzzle;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    [DefaultExecutionOrder(-91)]
    public class BellSignalConnector : SignalTransmitterBase, ISignalReceivable
    {
        // Field
        [SerializeField, NaughtyAttributes.Label("종이 울렸음을 알려주는 메시지")]
        private UnityEngine.Localization.LocalizedString _bellRungMessage;

        // Runtime variable
        private BellTower[] _bellTowers;
        private BellSignalGate[] _bellSignalGates;
        // 종이 울린 횟수
        private int _currentBellCount = 0;


        // Life-Cycle
        private void Awake()
        {
            var root = transform.FindRootTransformWithException();

            // Collected once in Awake, so towers or gates added under the root later are not
            // connected.
            _bellTowers = root.GetComponentsInChildren<BellTower>(true);
            _bellSignalGates = root.GetComponentsInChildren<BellSignalGate>(true);
        }

        private void OnEnable()
        {
            for (int i = 0; i < _bellTowers.Length; i++)
            {
                _bellTowers[i].ConnectReceiver(this);
            }
            for (int i = 0; i < _bellSignalGates.Length; i++)
            {
                ConnectReceiver(_bellSignalGates[i]);
            }
        }

        private void OnDisable()
        {
            for (int i = 0; i < _bellTowers.Length; i++)
            {
                _bellTowers[i].DisconnectReceiver(this);
            }
            for (int i = 0; i < _bellSignalGates.Length; i++)
            {
                DisconnectReceiver(_bellSignalGates[i]);
            }

            _currentBellCount = 0;
        }

        public void ReceiveSignal(ISignalTransmittable transmitter, bool signalState, SignalType signalType)
        {
            TransmitSignal(signalState, signalType);

            // Every signal is counted whether its state is true or false, while BellSignalGate
            // ignores false signals.
            _currentBellCount++;

            // 종이 울렸다는 시스템 메시지 표시
            NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, new SystemMessageFormat(_bellRungMessage.GetLocalizedStringSafe(_currentBellCount)));
        }

        /// <summary>
        /// The immediate path forwards the signal and updates the count without showing a message.
        /// </summary>
        public void ReceiveSignalImmediately(ISignalTransmittable transmitter, bool signalState, SignalType signalType)
        {
            TransmitSignalImmediately(signalState, signalType);

            _currentBellCount++;
        }
    }
}
