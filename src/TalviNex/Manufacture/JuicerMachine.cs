/*
 * Runs a juicer workbench as a blocking cutscene: the game is paused for crafting, the cutscene
 * player plays the working animation, and the result is given once it ends. Animation events
 * relayed by the forwarder change the animator speed only during the pulling phase.
 */
using System.Collections;
using NaughtyAttributes;
using static TalviNex.PauseController;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.Manufacture.Module;
using TalviNex.Manufacture.Module.Progression;
using UnityEngine;

namespace TalviNex.Manufacture
{
    // 착즙기
    public class JuicerMachine : ManufactureMachine, 
        IMaxCraftingQuantity, 
        IWorkingSpeed
    {
        /// <summary>
        /// Inspector default; ApplyStatsData replaces it with content database values.
        /// </summary>
        [field: InfoBox("가구로 등록하게 되면 콘텐츠 데이터베이스에서 스탯을 설정할 수 있게 됩니다.\n인스펙터의 수치는 데이터를 가져오는 데 실패한 경우 기본값이 됩니다.", EInfoBoxType.Warning)] 
        [field: Header("스탯")]
        [field: SerializeField, Label("최대 가공 개수")]
        public int MaxCraftingQuantity { get; set; } = 1;
        
        [field: SerializeField, Label("작업 속도")]
        public float WorkingSpeed { get; set; } = 1f;

        public override string TypeID => "Juicer";
        public override string RecipeSelectEventName => "Juicing";
        public float AnimationSpeed => WorkingSpeed;
        
        protected override void ApplyStatsData(WorkbenchStatsData statsData)
        {
            if (statsData is not JuicerWorkbenchStatsData data)
            {
                return;
            }
            
            MaxCraftingQuantity = data.MaxCraftingQuantity;
            WorkingSpeed = data.WorkingSpeed;
        }

        /// <summary>
        /// Pause and Resume receive the same PauseResumeExecuteInfo, and Resume is called only
        /// after the result is given.
        /// </summary>
        protected override IEnumerator OnStartCraft()
        {
            var pauseResumeExecuteInfo = new PauseResumeExecuteInfo(this);
            PauseController.Pause(PauseType.Crafting, pauseResumeExecuteInfo);
            
            AnimatorModule.SetPlayerActive(false);
            AnimatorModule.SetCutscenePlayerActive(true);
            AnimatorModule.SetState(ManufactureProgressionState.Working);
            
            // Waits a frame so the Working state is applied before the animator's normalized time
            // is read, then waits until that animation reaches its end.
            yield return new WaitForEndOfFrame();
            yield return new WaitUntil(() => AnimatorModule.GetNormalizedTime() >= 1.0f);
            
            AnimatorModule.SetPlayerActive(true);
            AnimatorModule.SetCutscenePlayerActive(false);
            // The player reappears at the interactor's destination point.
            AnimatorModule.PlayerTransform.position = InteractorModule.Destination.position;
            AnimatorModule.SetState(ManufactureProgressionState.Idle);
            
            // A short delay after returning to Idle before the result is logged and given.
            yield return new WaitForSeconds(0.25f);
            
            WriteLog(PropObject, CrafterModule);
            CrafterModule.TryGiveResult();
            
            PauseController.Resume(PauseType.Crafting, pauseResumeExecuteInfo);
        }

        /// <summary>
        /// Called from the pulling animation event; StopPulling puts the speed back to 1.
        /// </summary>
        public void StartPulling()
        {
            AnimatorModule.SetAnimatorSpeed(WorkingSpeed);
        }

        public void StopPulling()
        {
            AnimatorModule.SetAnimatorSpeed(1f);
        }
    }
}
