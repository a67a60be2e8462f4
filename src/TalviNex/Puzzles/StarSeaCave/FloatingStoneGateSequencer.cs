/*
 * Connects a floating stone to a gate. While enabled, it passes the player through the MonoGate
 * each time the stone's circle activation completes. Each enable also rewinds the timeline.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Playables;

namespace TalviNex.Puzzles.StarSeaCave {
    public class FloatingStoneGateSequencer : MonoBehaviour {
        [SerializeField, Label("게이트 이름")] private string _gateSequencerName = "FloatingStone";

        [SerializeField, Label("도착지 게임 레벨")] private GameLevel _endGameLevel;
        [SerializeField, Label("도착지 씬")] private SceneReference _endGameScene;

        [SerializeField, Label("부유석")] private FloatingStone _floatingStone;
        [SerializeField, Label("모노 게이트")] private MonoGate _monoGate;
        [SerializeField, Label("시작 게이트 시퀀서")] private GateSequencer _startGateSequencer;
        [SerializeField, Label("끝 게이트 시퀀서")] private GateSequencer _endGateSequencer;
        [SerializeField, Label("PlayableDirector")] private PlayableDirector _playableDirector;
        [SerializeField] private GameObject _spriteMaskArea;

        private void OnEnable() {
            if (_floatingStone) {
                _floatingStone.OnActivateCircleComplete += PassMonoGate;
            }

            // Rewinds the director to zero and evaluates it, so the timeline's first frame is
            // applied at once without playing.
            _playableDirector.time = 0;
            _playableDirector.Evaluate();
        }

        /// <summary>
        /// Unsubscribing here matches OnEnable, so a disabled sequencer never passes the gate; the
        /// sprite mask area is hidden as well.
        /// </summary>
        private void OnDisable() {
            if (_floatingStone) {
                _floatingStone.OnActivateCircleComplete -= PassMonoGate;
            }

            if (_spriteMaskArea) {
                _spriteMaskArea.SetActive(false);
            }
        }
        
        /// <summary>
        /// Ignores the stone argument and passes whatever object PlayerCharacterFinder returns.
        /// </summary>
        private void PassMonoGate(FloatingStone floatingStone) {
            _monoGate.Pass(PlayerCharacterFinder.GameObject);
        }
    }
}
