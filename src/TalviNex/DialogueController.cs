using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The dialogue screen's own parts beside the Dialogue System UI: the keyword panel (Show opens it for an
    /// actor), the typewriter of the line being shown, and how long a response menu ignores input after it opens.
    /// </summary>
    public class DialogueController : MonoBehaviour
    {
        public static DialogueController Instance { get; private set; }

        [SerializeField] private KeywordController _keywordController;
        [SerializeField] private CustomTextAnimatorPlayer[] _textAnimatorPlayers;
        [SerializeField, Min(0f)] private float _responseInputDelay = 0.5f;

        public float ResponseInputDelay => _responseInputDelay;

        public KeywordController KeywordController => _keywordController;

        /// <summary>
        /// The typewriter that showed the current line: the last one to type, else the first active panel's.
        /// </summary>
        public CustomTextAnimatorPlayer CurrentTextAnimator
        {
            get
            {
                var last = CustomTextAnimatorPlayer.LastShowing;
                if (last != null && last.isActiveAndEnabled)
                    return last;

                if (_textAnimatorPlayers != null)
                {
                    foreach (var player in _textAnimatorPlayers)
                    {
                        if (player != null && player.isActiveAndEnabled)
                            return player;
                    }
                }

                return last;
            }
        }

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            if (_keywordController == null)
                _keywordController = GetComponentInChildren<KeywordController>(true);
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// Opens the keyword panel with the keywords of the actor (by actor name).
        /// </summary>
        public void Show(string key)
        {
            if (_keywordController == null)
            {
                Debug.LogError($"[{nameof(DialogueController)}] KeywordController가 없습니다.");
                return;
            }

            _keywordController.Open(key);
        }
    }
}
