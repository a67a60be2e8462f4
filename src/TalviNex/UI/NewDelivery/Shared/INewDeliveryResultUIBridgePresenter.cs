/*
 * Declares what a delivery result panel presenter must provide. It has settable background, icon,
 * texture, material and icon layout values. It has show methods grouped by info kind (reward,
 * craft, repair, reform), and methods to clear content or hide info.
 */
using UnityEngine;

namespace TalviNex.UI.NewDelivery.Shared
{
    public interface INewDeliveryResultUIBridgePresenter
    {
        Sprite Background { get; set; }
        Sprite ResultIcon { get; set; }
        Texture ResultTexture { get; set; }
        bool NativeSizeResultIcon { get; set; }
        Vector2 ResultIconOffset { get; set; }
        float ResultIconScale { get; set; }
        Rect ResultTextureUV { get; set; }
        Material ResultMaterial { get; set; }
        void SetDefaultResultIconLayout();
        void ClearContent();
        void HideInfo();
        void SetResultIconSize(float width, float height);
        /// <summary>
        /// Each reward pairs two sprites with an optional amount, which may be null.
        /// </summary>
        void RewardInfo_Show((Sprite icon, Sprite value, int? amount)[] rewards);
        void CraftInfo_Show(string name, string themeName = null, Vector2Int? dimension = null);
        /// <summary>
        /// Takes the name and all three repair values in one call, while
        /// RepairInfo_SetNameLabelText and RepairInfo_SetRepairValues accept the same inputs
        /// separately.
        /// </summary>
        void RepairInfo_Show(string name, float current, float input, float max);
        void RepairInfo_SetNameLabelText(string name);
        void RepairInfo_SetRepairValues(float current, float input, float max);
        void ReformInfo_Show(string name, string themeName = null, Vector2Int? dimension = null);
    }
}
