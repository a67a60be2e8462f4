/*
 * Plays the wish list's interface sounds: each public method passes one inspector-configured audio
 * name to the locational audio player for global playback. An empty or unset name makes that
 * method play nothing.
 */
using NaughtyAttributes;
using TalviNex.AudioControl;
using UnityEngine;

namespace TalviNex.UI.WishList
{
    public class WishListUIAudioController : MonoBehaviour
    {
        /// <summary>
        /// Audio names are keys passed to LocationalAudioPlayer.PlayGlobal. An empty one leaves
        /// that event silent.
        /// </summary>
        [SerializeField, Label("열기 사운드")] private string _onWishListOpenedAudioName;
        [SerializeField, Label("닫기 사운드")] private string _onWishListClosedAudioName;
        [SerializeField, Label("페이지 전환 사운드")] private string _onChangeWishListPageAudioName;
        [SerializeField, Label("가공물/채집물 전환 사운드")] private string _onChangeIngredientPresentTypeAudioName;
        [SerializeField, Label("등록된 아이템 수 변경 사운드")] private string _onChangeOutputQuantityAudioName;
        [SerializeField, Label("등록된 아이템 선택 사운드")] private string _onSelectOutputBoxItemAudioName;
        [SerializeField] private LocationalAudioPlayer _locationalAudioPlayer;
        
        public void PlayOpenedWishListAudio()
        {
            PlayLocationalAudio(_onWishListOpenedAudioName);
        }

        public void PlayClosedWishListAudio()
        {
            PlayLocationalAudio(_onWishListClosedAudioName);
        }

        public void PlayChangeWishListPageAudio()
        {
            PlayLocationalAudio(_onChangeWishListPageAudioName);
        }

        public void PlayChangeIngredientPresentTypeAudio()
        {
            PlayLocationalAudio(_onChangeIngredientPresentTypeAudioName);
        }

        public void PlayChangeOutputQuantityAudio()
        {
            PlayLocationalAudio(_onChangeOutputQuantityAudioName);
        }

        public void PlaySelectItemAudio()
        {
            PlayLocationalAudio(_onSelectOutputBoxItemAudioName);
        }

        /// <summary>
        /// Shared by all six public methods. The empty check means an unassigned slot is simply
        /// skipped instead of being passed on to the player.
        /// </summary>
        private void PlayLocationalAudio(string audioName)
        {
            if (!string.IsNullOrEmpty(audioName))
            {
                _locationalAudioPlayer.PlayGlobal(audioName);
            }
        }
    }
}
