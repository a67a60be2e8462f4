using TalviNex.SaveMigrations;

namespace TalviNex
{
    /// <summary>
    /// 마녀 카탈로그 마이그레이션
    /// 선택 가능한 카탈로그 테마 글로벌 변수를 1로 설정
    /// </summary>
    public class _4_12_0_0_WitchCataloguePurchaseData : MigrationScript
    {
        public override string Version => "4.12.0.0";

        private const int WITCHCATALOGUE_SELECTABLE_THEME_GLOBALVARIABLE_ID = 727;

        protected override void OnMigrate()
        {
            // Written unconditionally, so any earlier value is replaced by 1.
            SetGlobalVariable<int>(WITCHCATALOGUE_SELECTABLE_THEME_GLOBALVARIABLE_ID, 1);
        }
    }
}
