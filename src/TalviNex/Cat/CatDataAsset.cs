/*
 * Describes one cat: its id, localized name, description and personality text, shyness value,
 * images, and the addressable keys of its prefab and animator override controller. The prefab and
 * controller are fetched through static loaders shared by all cat assets; the older direct
 * references are kept only as obsolete fields. Choosing the next action is passed on to the linked
 * CatActionDataAsset.
 */
using System;
using NaughtyAttributes;
using TalviNex.Cat;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using TalviNex.Core.Addressable;

namespace TalviNex.Cat
{
    [CreateAssetMenu(menuName = "TalviNex/고양이/고양이 데이터")]
    public class CatDataAsset : ScriptableObject
    {
        public string ID;
        
        [Label("이름")]
        [SerializeField] private LocalizedString _name;
        
        [Label("설명")]
        [SerializeField] private LocalizedString _description;
        
        public enum CatPersonality
        {
            Lazy, //게으름
            Active //활동적
        }

        [Label("성격")] 
        [AllowNesting]
        [SerializeField] private CatPersonality _catPersonality = CatPersonality.Lazy;
        
        [Label("성격")]
        [SerializeField] private LocalizedString _personality = null;
        
        [Label("낮가림 수치")] 
        [SerializeField] private int _shyness;
        public const int CAT_FRIENDSHIP_LEVEL_2 = 2;

        [Label("고양이 프리팹 (레거시)")]
        [FormerlySerializedAs("CatPrefab")]
        [Obsolete("이것 대신 어드레서블 주소의 요소로 리소스를 참조하여 불러와야 합니다.")]
        [field: SerializeField] internal GameObject _legacyCatPrefabReference;
        
        [Label("애니메이션 오버라이더 (레거시)")]
        [FormerlySerializedAs("AnimatorOverrideController")]
        [Obsolete("이것 대신 어드레서블 주소의 요소로 리소스를 참조하여 불러와야 합니다.")]
        [field: SerializeField] internal AnimatorOverrideController _legacyAnimatorOverrideControllerReference;

        /// <summary>
        /// The key that CatPrefabLoader.Fetch receives in the CatPrefab property.
        /// </summary>
        [field: Label("고양이 프리펩 어드레서블 주소")]
        [field: SerializeField] public string CatPrefabAddress { get; internal set; }
        /// <summary>
        /// The key that AnimatorOverrideControllerLoader.Fetch receives in the
        /// AnimatorOverrideController property.
        /// </summary>
        [field: Label("애니메이션 오버라이더 어드레서블 주소")]
        [field: SerializeField] public string AnimatorOverrideControllerAddress { get; internal set; }
        
        /// <summary>
        /// Static, so one loader of each kind serves every cat asset.
        /// </summary>
        public static readonly AddressableLoader<GameObject> CatPrefabLoader = new AddressableLoader<GameObject>("고양이 프리펩 로더");
        public static readonly AddressableLoader<AnimatorOverrideController> AnimatorOverrideControllerLoader = new AddressableLoader<AnimatorOverrideController>("고양이 애니메이션 오버라이드 컨트롤러 로더");

        [Label("대표 이미지")] 
        public Sprite Image;
        
        [Label("도감 등록 알림에 뜰 아이콘")]
        public Sprite NotificationIcon;
        
        [Label("해금 전 고양이 이미지")]
        public Sprite LockedCatImage;
        
        [Label("해금 후 고양이 이미지")]
        public Sprite UnlockedCatImage;

        /// <summary>
        /// Each read goes through the loader with the stored address; the obsolete direct
        /// references are not used here.
        /// </summary>
        public AnimatorOverrideController AnimatorOverrideController => AnimatorOverrideControllerLoader.Fetch(AnimatorOverrideControllerAddress);
        public GameObject CatPrefab => CatPrefabLoader.Fetch(CatPrefabAddress);

        /// <summary>
        /// Requires ActionDataAsset to be assigned. The matching animation entry comes back through
        /// the out parameter.
        /// </summary>
        public CatActionDataAsset.CatAction SelectRandomCatAction(CatActionDataAsset.CatAction currentAction, out CatActionDataAsset.AnimationWeightData animationWeightData)
        {
            return ActionDataAsset.SelectRandomCatAction(currentAction, out animationWeightData);
        }

        private string GetLocalizedStringWithFallback(LocalizedString localizedString)
        {
            // A LocalizedString that was never set yields an empty string instead of being looked
            // up.
            return !localizedString.IsEmpty ? localizedString.GetLocalizedString() : string.Empty;
        }

        public string Name => GetLocalizedStringWithFallback(_name);
        public string Description => GetLocalizedStringWithFallback(_description);
        /// <summary>
        /// The enum form of the personality; PersonalityText is the separate localized text that is
        /// shown.
        /// </summary>
        public CatPersonality Personality => _catPersonality;
        public string PersonalityText => GetLocalizedStringWithFallback(_personality);
        public int Shyness => _shyness;
        
        [SerializeField]
        public CatActionDataAsset ActionDataAsset;
    }
}
