using Luna.Support;

using System;
using System.Collections.Generic;

namespace TalviNex
{
    /// <summary>
    /// 로그 기록 관련 로직을 담당하는 Lua 함수들.
    /// </summary>
    public static class WriteLogLuaFunctions
    {
        /// <summary>
        /// Expand - 시설 확장(재료 구매/건설 시작)
        /// </summary>
        [LuaMethod]
        public static void WriteLog_ExpandPlace(string placeName, string expandName)
        {
            LogManager.Write(new Log_ExpandPlace(placeName, expandName));
        }

        /// <summary>
        /// Save - 활성 슬롯 기준 '현재' 상태 저장 
        /// </summary>
        [LuaMethod]
        public static void WriteLog_Save(bool isAuto, string trigger)
        {
            // Elapsed time since the game was loaded, truncated to whole seconds for the log, e.g.
            // 90.9 s is logged as 90.
            TimeSpan timespan = GameLoader.GetTimespanFromGameLoadedTime();
            // Currency balances are taken at the moment of saving, one entry per currency, each
            // under a fixed label.
            List<Log_Save.CurrentProperty> properties = new List<Log_Save.CurrentProperty>
            {
                new Log_Save.CurrentProperty("Gold", InventoryUtility.GetMoney()),
                new Log_Save.CurrentProperty("LunaCoin", InventoryUtility.GetWitchMoney()),
                new Log_Save.CurrentProperty("Ritoring", InventoryUtility.GetRitoringMoney()),
            };
            LogManager.Write(new Log_Save(isAuto, trigger, (int)timespan.TotalSeconds, properties));
        }
    }
}
