using TalviNex.Hangable;
using UnityEngine;

namespace TalviNex
{
    public class PlayerWeightHandlerWithDietPotion : MonoBehaviour
    {
        [SerializeField] private StatusEffectHandler _seHandler;
        [SerializeField] private HangablePlayer _hangablePlayer;
        
        [SerializeField] private StatusEffectDefinition _dietSEDefinition; // 다이어트 물약 StatusEffectDefinition
        
        private void Awake()
        {
            _seHandler.OnApply += OnStatusEffectApplied; // 효과 적용 시 이벤트 구독
            _seHandler.OnRelease += OnStatusEffectReleased; // 효과 해제 시 이벤트 구독
        }

        private void OnDestroy()
        {
            _seHandler.OnApply -= OnStatusEffectApplied; // 효과 적용 시 이벤트 구독 해제
            _seHandler.OnRelease -= OnStatusEffectReleased; // 효과 해제 시 이벤트 구독 해제
        }
        
        
        /// <summary>
        /// Only the diet potion's effect changes weight; other status effects are ignored.
        /// </summary>
        private void OnStatusEffectApplied(StatusEffect se)
        {
            // 생성된 상태효과가 다이어트 물약 StatusEffectDefinition 의 것과 동일한지 체크
            if (se.Definition == _dietSEDefinition)
            {
                _hangablePlayer.Weight = Weight.Light;
            }
        }
        
        private void OnStatusEffectReleased(StatusEffect se)
        {
            // 해제된 상태효과가 다이어트 물약 StatusEffectDefinition 의 것과 동일한지 체크
            if (se.Definition == _dietSEDefinition)
            {
                // Releasing the potion always sets Heavy rather than restoring the weight held
                // before it was applied.
                _hangablePlayer.Weight = Weight.Heavy;
            }
        }
    }
}
