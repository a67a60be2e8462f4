using System.Collections;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using Opsive.Shared.Events;
using PixelCrushers;
using TalviNex.GDK;
using TalviNex.Title.ViewModels;
using TalviNex.UI.Title.ViewModels;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using TalviNex.Core.Animation;
using UVMP = TalviNex.UI.Core.UVMP;

namespace TalviNex
{
	/// <summary>
	///  게임 오프닝 시퀀스가 실행 중 일 때 각종 연출을 담당하는 클래스
	/// </summary>
	public class TitleEffectManager : MonoBehaviour
	{
		#region Variable
		#region 인스펙터용 변수
		[FormerlySerializedAs("_startSceneEnter")] 
		[SerializeField] private PlayableDirector _openingSequenceTimeline;			// 오프닝 시퀀스에 대한 타임라인
		[SerializeField] private TMPro.TextMeshProUGUI _pressAnyKeyMessage;    		// {스페이스}를 눌러 시작하세요 메시지 텍스트 컴포넌트
        [SerializeField] private TitleMenuListContainerUIViewModel _titleMenuListContainerUIViewModel = null;  // 타이틀 메뉴 리스트 컨테이너 UI 뷰 모델
        [SerializeReference, SubclassSelector] ITitleMenuAction[] _titleMenuAction;          // 메뉴 리스트 현재 활성화 상태 이벤트 등 맞는 이벤트 타입 지정 해서 등록해서 쓰면 됨
        [SerializeReference, SubclassSelector] ITitleSequenceStep[] _titleSequenceSteps;        // 타이틀 씬 시퀀스 스텝
        [SerializeField, Label("로고 이미지")] private Image _logoImage;
        [SerializeField, Label("FadeOut 용 로고 이미지")] private Image _fadeOutLogoImage;
        [SerializeField, Label("검은색 배경 이미지")] private Image _blackBackgroundImage;
        [SerializeField, Label("메뉴 배경 이미지")] private Animator _menuBackgroundAnimator;
        [SerializeField, Label("메뉴 배경 이미지 이동 시간")] private float _menuBackgroundMoveTime = 1.0f;

        [SerializeField, Label("타이틀 화면 캔버스 그룹")] private CanvasGroup _titleScreenCanvasGroup;
        [SerializeField, Label("키가이드 그룹")] private KeyGuideGroup _keyGuideGroup;

        [SerializeField, Label("그라데이션 이미지")] private Image _gradationImage;
        [SerializeField, Label("그라데이션 애니메이터")] private Animator _gradationAnimator;   // 그라데이션 이미지 애니메이터

        [SerializeField, Label("Skip 키 입력 제한시간")] private float _blockSkipInputTime; // 버튼 입력이 핵심장치에 도달 하기전에 발생할 수 있는 로딩 에러를 방지하기 위해서 기다리는 시간
                                                                                                  // 스킵 입력 불허시간.

		// Variable DoTween
		Tween _pressAnyKeyTween;
		private bool _pressedAnyKey;
		#endregion
        #endregion

        #region Functions
        #region Unity 제공
        void Start()
		{
			CameraManager.SetPositionToDefault();	// 카메라 위치 초기화

			_openingSequenceTimeline.Play();
			StartCoroutine(CheckPressedSkipKey());
            StartCoroutine(PlayTitleSequence());
        }
		#endregion

        private IEnumerator PlayTitleSequence()
			{
            // Waits for the opening timeline to reach its end or for the skip flag set by
            // OnAnyButtonPressed, whichever comes first.
            yield return new WaitUntil(() => _openingSequenceTimeline.duration <= _openingSequenceTimeline.time || _pressedAnyKey);

			// The press-any-key prompt is not shown until the runtime reports it is initialized,
			// even when the opening was skipped early.
			yield return new WaitUntil(() => XRuntimeInitializer.IsInitialized);

            // Jumps the timeline to its last frame so a skipped opening lands on the same final
            // state as a fully played one.
            _openingSequenceTimeline.time = _openingSequenceTimeline.duration;

            // Loops forever (-1) as a yoyo between the current alpha and 1, so it must be killed
            // on the key press or it keeps running.
            _pressAnyKeyTween = _pressAnyKeyMessage.DOFade(1.0f, 1.0f).SetLoops(-1, LoopType.Yoyo);
            bool isPressedAnyKey = false;

			// Local handler that removes itself first, so the one-shot subscription never fires
			// twice; the !this check covers a press arriving after this component was destroyed.
			void StopPressAnyKeyAnimation(InputControl _)
				{
					GameInputManager.OnAnyButtonPress -= StopPressAnyKeyAnimation;
					if (!this)
						return;
					_pressAnyKeyTween.Kill(false);
					_pressAnyKeyMessage.DOFade(0, 0.5f);
					_gradationAnimator.enabled = false;	// 그라데이션 이미지 애니메이터 비활성화
					_gradationImage.DOFade(0, 0.5f);		// 그라데이션 이미지 페이드 아웃

					// 로고 이미지 비활성화
					_logoImage.enabled = false;

					// 로고 이미지 페이드 아웃
					_fadeOutLogoImage.enabled = true;
					_fadeOutLogoImage.DOFade(0, 0.5f);			

					isPressedAnyKey = true;
				}
			//Any Button 입력시 실행
			GameInputManager.OnAnyButtonPress += StopPressAnyKeyAnimation;
			// The any-button event is armed for a single press, so subscribe before enabling it or
			// the press can be missed.
			GameInputManager.EnableAnyButtonPressEventForOnce();

			// Short realtime pause so the key press that skipped the opening is not also taken as
			// the "press any key" input.
			yield return new WaitForSecondsRealtime(0.6f); // 입력 대기 시간

			yield return new WaitUntil(() => isPressedAnyKey);

            var allSteps = _titleSequenceSteps;
            var sequenceCount = allSteps.Length;
            // Steps run strictly in array order and each is awaited to completion; steps whose
            // ShouldActivate is false are skipped.
            for (int i = 0; i < sequenceCount; i++)
	        {
		        var step = allSteps[i];
                if (!step.ShouldActivate) continue;
		        yield return step.Play();
	        }
	        
            // Save files are read once here and handed to every menu action, so all actions see
            // the same list.
            var loadedSaveFiles = TalviNex.Save.Utility.SaveFileGetter.GetAllSaveFiles();
            foreach (var action in _titleMenuAction)
            {
              yield return action.StartCallback(loadedSaveFiles);
            }
            _menuBackgroundAnimator.gameObject.SetActive(true);
            _menuBackgroundAnimator.Play("Start");
            // Menu items and the key guide are only created after the background's "Start"
            // animation has finished.
            yield return _menuBackgroundAnimator.WaitForCompletion("Start");
            
            CreateMenuItems();

            _keyGuideGroup.Show();
            _titleMenuListContainerUIViewModel.Show(false);
        }

		/// <summary>
		/// Skip input is ignored for _blockSkipInputTime seconds after Start, then armed for a
		/// single press.
		/// </summary>
		private IEnumerator CheckPressedSkipKey()
		{
			yield return new WaitForSecondsRealtime(_blockSkipInputTime);
			GameInputManager.OnAnyButtonPress += OnAnyButtonPressed;
			GameInputManager.EnableAnyButtonPressEventForOnce();
		}

		private void OnAnyButtonPressed(InputControl _)
		{
			GameInputManager.OnAnyButtonPress -= OnAnyButtonPressed;
			if (!this)
				return;
			_pressedAnyKey = true;
		}

        private void CreateMenuItems()
        {
	        // Each menu item carries its action's index in _titleMenuAction, so item order follows
	        // the inspector array order.
	        var models = _titleMenuAction.Select(((action, index) => 
		        new TitleMenuListContainerItemData(action, index)));
            _titleMenuListContainerUIViewModel.SetData(models);
        }

        /// <summary>
        /// Kills running tweens before resetting values; otherwise a tween still in flight would
        /// overwrite the reset alpha and color.
        /// </summary>
        public void InitializeTitleEffects()
        {
	        // 시퀀스가 새로 로딩되면 Kill 할지 안하면 잔상 남음, TitleCanvas DoTween 구문
	        _titleScreenCanvasGroup.DOKill();
	        _titleScreenCanvasGroup.alpha = 1.0f;
	        
	        _blackBackgroundImage.DOKill();
	        _blackBackgroundImage.enabled = false; // 검은색 배경 이미지 비활성화
	        _blackBackgroundImage.color = new Color(0, 0, 0, 0); // 검은색 배경 이미지 색상 초기화
        }

        public void ShowMenuItems()
        {
	        _titleMenuListContainerUIViewModel.Show(true);
        }
        #endregion
    }
}
