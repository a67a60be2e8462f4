using UnityEngine.UI;

namespace TalviNex
{
    public interface INavigationalUiGroup : IUiIdentifier
    {
        Selectable FirstSelection { get; }
        Selectable LastSelection { get; }

        void UpdateNavigationalUiGroup(float deltaTime);

        /// <summary>
        /// Navigation Focus를 획득했을 때 호출됩니다.
        /// </summary>
        void OnAcquireNavigationFocus();

        /// <summary>
        /// Navigation Focus를 잃었을 때 호출됩니다.
        /// </summary>
        void OnLooseNavigationFocus();
    }

    public interface INavigationalUiGroupHandler
    {
        /// <summary>
        /// Focus moves by identifier, so each group's UiIdentifier must be distinct.
        /// </summary>
        void MoveNavigationFocus(IUiIdentifier navigationalUIGroupUiIdentifier);
    }
}
