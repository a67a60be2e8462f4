/*
 * Turns a torch on when a grabbable carrying a ManaFlameController is snapped into its snapper,
 * hiding the snapper, showing the flame part and fading out a DisappearGroup. Lighting happens
 * once; later snaps are ignored. ApplyFromSaveData restores the same lit state without animation
 * and raises a separate load event; ManaFlameTorchSaver drives it.
 */
using TalviNex.Grabbing;
using TalviNex.Puzzles.StarSeaCave;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class ManaFlameTorch : MonoBehaviour
    {
        [SerializeField]
        [Label("마력 불꽃 초기 존재 여부")]
        private bool _hasInitialManaFlame;

        [SerializeField]
        private DisappearGroup _disappearGroup;

        [SerializeField]
        private GameObject _manaFlamePart;

        [SerializeField]
        private GrabbableObjectSnapper _manaFlameSnapper;

        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField]
        [Label("마력 불꽃으로 켜지는 것이 완료됐을 때")]
        private UnityEvent<ManaFlameTorch> _onTurnOnByManaFlameComplete;
        public event UnityAction<ManaFlameTorch> OnTurnOnByManaFlameComplete
        {
            add => _onTurnOnByManaFlameComplete.AddListener(value);
            remove => _onTurnOnByManaFlameComplete.RemoveListener(value);
        }
        
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField]
        [Label("마력 불꽃으로 켜지는 것이 완료된 상태를 불러왔을 때")]
        private UnityEvent<ManaFlameTorch> _onLoadTurnOnCompletedManaFlame;
        public event UnityAction<ManaFlameTorch> OnLoadTurnOnCompletedManaFlame
        {
            add => _onLoadTurnOnCompletedManaFlame.AddListener(value);
            remove => _onLoadTurnOnCompletedManaFlame.RemoveListener(value);
        }

        /// <summary>
        /// Set only by a snap or by loaded save data; HasInitialManaFlame is not applied here but
        /// by the saver when no save exists.
        /// </summary>
        private bool _hasManaFlame;

        public bool HasManaFlame => _hasManaFlame;
        public bool HasInitialManaFlame => _hasInitialManaFlame;

        private void OnEnable()
        {
            // Subscribed only for the enabled lifetime, so a disabled torch cannot be lit by a
            // snap.
            _manaFlameSnapper.Event_OnSnap.AddListener(TurnOnManaFlame);
        }

        private void OnDisable()
        {
            _manaFlameSnapper.Event_OnSnap.RemoveListener(TurnOnManaFlame);
        }
        
        private void TurnOnManaFlame(ObjectGrabber objectGrabber, GrabbableObject grabbingObject)
        {
            // Snaps of objects without a ManaFlameController are ignored, as is any snap once the
            // torch is lit.
            if (_hasManaFlame || grabbingObject.TryGetComponent<ManaFlameController>(out var manaFlame) == false)
            {
                return;
            }
            
            _hasManaFlame = true;
            _manaFlameSnapper.gameObject.SetActive(false);
            _manaFlamePart.SetActive(true);
            _disappearGroup.Disappear();
            manaFlame.OnSnap();
            _onTurnOnByManaFlameComplete?.Invoke(this);
        }

        internal void ApplyFromSaveData(ManaFlameTorchSaver.SaveData saveData)
        {
            _hasManaFlame = saveData.HasManaFlame;
            // A false value only resets the flag; the scene objects are left as they are.
            if (_hasManaFlame)
            {
                _manaFlameSnapper.gameObject.SetActive(false);
                _manaFlamePart.SetActive(true);
                // DisappearImmediately instead of Disappear, so loading shows the final state
                // without a fade.
                _disappearGroup.DisappearImmediately();
                _onLoadTurnOnCompletedManaFlame.Invoke(this);
            }
        }
    }
}
