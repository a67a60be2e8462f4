/*
 * Tracks a per-id drawing cooldown measured in game time. Records are found by id in a list, and
 * any lookup for an unknown id adds a new drawable record with the default cool time, so queries
 * also grow the list. A record becomes drawable again only when GetRemainTimeValue sees that the
 * target time has been reached, so that call is what refreshes IsDrawable.
 */
using System;
using System.Collections.Generic;
using TalviNex.Creature;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    public class QuillCoolTimeController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake with no check, so the last instance to wake is the one exposed.
        /// </summary>
        public static QuillCoolTimeController Instance { get; private set; }
        private List<QuillCoolTimeInfo> _coolTimeList = new List<QuillCoolTimeInfo>();
        /// <summary>
        /// Exposed so the saver can replace the whole list on load.
        /// </summary>
        internal List<QuillCoolTimeInfo> CoolTimeList { get => _coolTimeList; set => _coolTimeList = value; }
        [SerializeField] private GameTime _defaultCoolTimeValue = new GameTime(5, 0, 0);
            
        private void Awake()
        {
            Instance = this;            
        }
            
        public void StartCheckQuillCoolTime(string id)
        {
            GetCoolTimeInfo(id).StartCoolTime();
        }

        private QuillCoolTimeInfo GetCoolTimeInfo(string id)
        {
            var coolTimeInfo = _coolTimeList.Find(x => x.CreatureQuillCoolTimeInfo.ID == id);
            if (coolTimeInfo == null)
            {
                var newInfo = new QuillCoolTimeInfo(id, _defaultCoolTimeValue, true);
                _coolTimeList.Add(newInfo);
                return newInfo;
            }
                
            return coolTimeInfo;
        }
            
        public bool CheckCreatureDrawable(string id, out GameTime? remainTime, bool isUnique = false)
        {
            // Unique targets bypass the cooldown and create no record.
            if(isUnique)
            {
                remainTime = null;
                return true;
            }
            
            var creatureCoolTimeInfo = GetCoolTimeInfo(id);
            // Must run before IsDrawable is read, since this call is what flips an expired record
            // back to drawable.
            remainTime = creatureCoolTimeInfo.GetRemainTimeValue();

            return creatureCoolTimeInfo.IsDrawable;
        }

        public GameTime? GetRemainCoolTimeValueByCoolTimeInfo(string id)
        {
            var coolTimeInfo =  GetCoolTimeInfo(id);
            // A record that has just expired still reads false here, but GetRemainTimeValue then
            // returns null, so the result is null either way.
            if (coolTimeInfo.IsDrawable)
            {
                return null;
            }

            return coolTimeInfo.GetRemainTimeValue();
        }
    }
    
    [System.Serializable]
    public class QuillCoolTimeInfo
    {
        [SerializeField] private GameDateTime _startTime;
        [SerializeField] private GameDateTime _targetTime;
        [field: SerializeField] public bool IsDrawable { get; private set; }

        public CreatureQuillCoolTimeInfo CreatureQuillCoolTimeInfo = new CreatureQuillCoolTimeInfo();

        public QuillCoolTimeInfo(string id, GameTime defaultCoolTimeValue, bool isDrawable)
        {
            CreatureQuillCoolTimeInfo.ID = id;
            CreatureQuillCoolTimeInfo.CoolTime = defaultCoolTimeValue;
            IsDrawable = isDrawable;
        }

        public void StartCoolTime()
        {
            _startTime = TimeManager.CurrentTime;
            // Calling this again restarts the cooldown from the current time.
            _targetTime = _startTime + CreatureQuillCoolTimeInfo.CoolTime;
            IsDrawable = false;
            Debug.Log
            (
                $"[Quill] {CreatureQuillCoolTimeInfo.ID} 깃펜 그리기 쿨타임 계산을 실행합니다." +
                $" 다시 그릴 수 있는 시간은 {_targetTime} 입니다."
            );
        }

        public GameTime? GetRemainTimeValue()
        {
            var remainTime = _targetTime - TimeManager.CurrentTime;

            // Example: for a cooldown started at time T with cool time C, a check at exactly T + C
            // gives zero and reopens drawing.
            if (remainTime.TotalMilliSeconds <= 0)
            {
                IsDrawable = true;
                return null;
            }

            return remainTime;
        }
    }

    public class CreatureQuillCoolTimeInfo
    {
        public string ID;
        public GameTime CoolTime;
    }
}
