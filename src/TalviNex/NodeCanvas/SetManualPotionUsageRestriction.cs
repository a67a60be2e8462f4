/*
 * Sets a manual potion usage restriction on the static PotionUsageRestrictionManager, chosen by
 * UsePotionRestriction. It restricts either by level theme or by an explicit array of potion item
 * definitions, then ends.
 */
using System.Linq;
using JetBrains.Annotations;
using NodeCanvas.Framework;
using Opsive.UltimateInventorySystem.Core;
using ParadoxNotion.Design;
using TalviNex.Core.PotionUsage;
using TalviNex.LevelTheme;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// <see cref="PotionUsageRestrictionManager"/>내 수동으로 물약 사용 여부를 설정합니다.<br/>
    /// 다음과 같은 설정을 진행할 수 있습니다.<br/>
    /// <list type="bullet">
    /// <item>단순 테마 기반의 물약 사용 제어</item>
    /// <item>물약 사용 상세 제어</item>
    /// </list>
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/PotionUsage")]
    public class SetManualPotionUsageRestriction : ActionTask
    {
        /// <summary>
        /// False selects theme mode and true selects the item array. ShowIf with 0 and 1 shows only
        /// the field that OnExecute will read.
        /// </summary>
        public bool UsePotionRestriction;
        [ShowIf("UsePotionRestriction", 0)]
        public BBParameter<LevelThemeType> LevelThemeType;
        [ShowIf("UsePotionRestriction", 1)]
        public BBParameter<ItemDefinition[]> PotionItemDefinitions;
        protected override string info
        {
            get
            {
                // The summary joins the names of non-null items with commas. It falls back to
                // generic text when the array parameter is unset or empty.
                return !UsePotionRestriction 
                           ? $"{LevelThemeType.value}테마 물약만 사용할 수 있게 됩니다." 
                           : $"{(PotionItemDefinitions.isNoneOrNull || PotionItemDefinitions.value.Length == 0 ? "PotionItemDefinitions로 입력받은" : string.Join(", ", PotionItemDefinitions.value.Where(x => x != null).Select(x => x.name).ToArray()))} 물약만 사용할 수 있게 됩니다.";
            }
        }
        protected override void OnExecute()
        {
            if (UsePotionRestriction)
            {
                PotionUsageRestrictionManager.SetAvailablePotion(PotionItemDefinitions.value);
            }
            else
            {
                PotionUsageRestrictionManager.SetAvailableTheme(LevelThemeType.value);
            }
            EndAction();
        }
    }
}
