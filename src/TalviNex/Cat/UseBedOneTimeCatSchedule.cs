/*
 * One-time schedule that puts the adopted cat on a bed prop placed in the grid space.
 * SchedulePerformCondition searches the grid space's children for props whose database
 * sub-category GUID matches the bed constant and caches the result for PerformSchedule, so the
 * condition must be read before PerformSchedule runs. Played state and time live in
 * OneTimeScheduleSharedData under the full type name and are shared by every instance of this
 * type.
 */
using System;
using System.Linq;
using MackySoft.Choice;
using NodeCanvas.StateMachines;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using TalviNex.Time;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.Cat
{
    [Serializable]
    public class UseBedOneTimeCatSchedule : IOneTimeCatSchedule
    {
        /// <summary>
        /// Added to the bed's child transform position: for a child at (2, 1, 0) the cat goes to
        /// (2, 0.9375, 0).
        /// </summary>
        private readonly Vector3 CAT_SLEEPING_POSITION_OFFSET = new Vector3(0f, -0.0625f);

        [field: SerializeField] public FSM OneTimeScheduleFSM { get; private set; }
        [field: SerializeField] public string LetterTime { get; private set; }
        [field: SerializeField] public AdoptedCatSpawner AdoptedCatSpawner { get; set; }

        [SerializeField]
        private GameObject _gridSpaceObject;
        private PropObject[] _bedPropObjects;
        private GridBuildingInfoTableAsset _gridBuildingInfoTable;
        const string BED_PROP_SUBCATEGORY_GUID = "9a512731794c51947b10f498bf888736";

        private bool _isPlayedSchedule
        {
            get
            {
                OneTimeScheduleSharedData.TryGetIsPlayedScheduleValue(GetType().ToString(), out var value);
                return value;
            }
            set => OneTimeScheduleSharedData.SetIsPlayedScheduleValue(GetType().ToString(), value);
        }
        bool IOneTimeCatSchedule.IsPlayedSchedule => _isPlayedSchedule;

        private GameDateTime _playedGameDateTime
        {
            get
            {
                OneTimeScheduleSharedData.TryGetPlayedTimeValue(GetType().ToString(), out var value);
                return value;
            }
            set => OneTimeScheduleSharedData.SetPlayedTimeScheduleValue(GetType().ToString(), value);
        }
        
        GameDateTime IOneTimeCatSchedule.LastPlayedGameDateTime => _playedGameDateTime;

        public bool SchedulePerformCondition
        {
            get
            {
                // Side effect: refreshes the cache PerformSchedule picks from, so each read
                // reflects the props placed at that moment.
                _bedPropObjects = FindBedProps();

                if (_bedPropObjects == null || _bedPropObjects.Length == 0)
                {
                    return false;
                }

                return true;
            }
        }

        public void SetPlayedScheduleValue(bool isPlayedSchedule)
        {
            _isPlayedSchedule = isPlayedSchedule;
        }

        public void InitializeBeforeSaveDataLoad(bool isPlayedSchedule, GameDateTime playedGameDateTime)
        {
            _isPlayedSchedule = isPlayedSchedule;
            _playedGameDateTime = playedGameDateTime;
        }

        private PropObject[] FindBedProps()
        {
            // Props with no PropDatabase entry are dropped before their sub-category is compared.
            var findProps = _gridSpaceObject.GetComponentsInChildren<PropObject>().Where(x =>
            {
                if (!PropDatabase.TryGet(x.PropId, out var data))
                {
                    return false;
                }
                
                if (_gridBuildingInfoTable == null)
                {
                    _gridBuildingInfoTable = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();
                }

                if (data.SubCategoryGUID == BED_PROP_SUBCATEGORY_GUID)
                {
                    return true;
                }

                return false;
            });

            // Returns null rather than an empty array when nothing matches; the condition treats
            // both as having no bed.
            if (!findProps.Any())
            {
                return null;
            }

            return findProps.ToArray();
        }
        
        public void PerformSchedule()
        {
            _isPlayedSchedule = true;
            // Picks from the array cached by the last SchedulePerformCondition read.
            var selectedBedPropObject = _bedPropObjects.RandomElement();
            var catPosition = selectedBedPropObject.ChildTransform.position + CAT_SLEEPING_POSITION_OFFSET;
            // Unlike the fetch schedule, this passes the bed's transform as well as the position.
            AdoptedCatSpawner.MoveCatPosition(catPosition, selectedBedPropObject.transform);
            // CheckPerformScheduleCondition measures its one-day reset from this time.
            _playedGameDateTime = TimeManager.CurrentTime;
        }
    }
}
