using System;
using UnityEngine;
using TalviNex.SaveMigrations;

namespace TalviNex
{
    /// <summary>
    /// 마녀 카탈로그의 처음 대화 조건 변경에 따른 마이그레이션 규칙
    /// : 첫 대화 조건 대화가 이미 진행된 경우 마녀 카탈로그를 활성화
    /// </summary>
    public class _4_0_19_0_WitchCatalogMigration : MigrationScript
    {
        public override string Version => "4.0.19.0";

        private const int ID_CHANGE_WITCH_CATALOG_FIRST_TALK = 2700;
        private const int ID_IS_WITCH_CATALOG_ACTIVATED = 210;

        // 첫 대화 조건 대화(2700)의 1번 항목이 진행된 상태에서 마녀 카탈로그가 활성화되지 않았다면 활성화한다.
        protected override void OnMigrate()
        {
            // Entry 1 of conversation 2700 being pending counts as the first talk having happened.
            bool isProcedde = CheckSimStatus(ID_CHANGE_WITCH_CATALOG_FIRST_TALK, 1, SimStatus.WasOffered);
            if (isProcedde)
            {
                // A missing variable counts as not activated, the same as false.
                bool isCatalogActivated = TryGetGlobalVariable(ID_IS_WITCH_CATALOG_ACTIVATED, out bool value) && value;
                if (!isCatalogActivated)
                {
                    SetGlobalVariable(ID_IS_WITCH_CATALOG_ACTIVATED,  true);
                }
            }
        }
    }
}
