/*
 * Shows a scene's minimap page. If the scene's map is not registered or is locked, it shows an
 * information image and text instead of the map. Otherwise View_OnOpen reads MiniMapUIData, fits
 * the marker area to the map sprite's physics shape, and builds one marker group per configured
 * category. It then adds a marker for each active markable and moves the map image by the player
 * marker's offset. While open, Update pans the map by the input direction and re-syncs or removes
 * markers, and register/unregister events add or flag markers. Closing unsubscribes, destroys the
 * groups, resumes the UI pause and clears the scene's updated mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.MiniMap;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

namespace TalviNex.UI.MiniMap.ViewModels
{
    /// <summary>
    /// Payload View_OnOpen expects; any other IUIData makes the opening return early.
    /// </summary>
    public class MiniMapUIData : IUIData
    {
        public string SceneName;
        public Tilemap CurrentTilemap;
        public Transform PlayerTransform;
        /// <summary>
        /// Enumerated once on open; if null, no marker groups or markers are built for that
        /// opening.
        /// </summary>
        public IEnumerable<IMarkable> Markables;
    }

    public class MiniMapPageUIViewModel : PageUIViewModel<PageUIView>
    {
        [SerializeField] private TextMeshProUGUI _sceneNameView;
        [SerializeField] private Image _mapImageView; // 1. 지도 Image(지도로서 역할 수행)
        [SerializeField] private RectTransform _maskingArea;
        [SerializeField] private RectTransform _markerArea;

        #region Marker Category

        /// <summary>
        /// Each category gets a child object under _markerArea in this order, so later categories
        /// are later siblings and draw above earlier ones.
        /// </summary>
        [SerializeField] private List<MarkerCategory> _markerCategorySortingOrder;
        /// <summary>
        /// Looked up with the indexer, so a category with no prefab entry throws when a marker of
        /// that category is created.
        /// </summary>
        [SerializeField] private MarkerViewPrefabSerializableDictionary _markerViewPrefabDictionary;
        /// <summary>
        /// Null while closed and after any opening that skipped marker creation; InstantiateMarker
        /// treats null as "no markers now".
        /// </summary>
        private Dictionary<MarkerCategory, MinimapMarkerGroupBase<MinimapMarkerView>> _markerGroupDictionary;
        /// <summary>
        /// Set by the last Player-category marker created and read by CorrectMapImagePosition.
        /// </summary>
        private RectTransform _playerMarker;

        #endregion

        #region  UI 요소 정보, 사용자 입력 정보

        private string _popupActionMap => "UI.MiniMap";
        [SerializeField] private float _moveSpeed = 30f;
        /// <summary>
        /// Kept between frames: Update keeps panning until GetInputDirection stores a new value.
        /// </summary>
        private Vector2 _direction = Vector2.zero;
        private static MiniMapPopup _defaultPopupPrefab;

        #endregion

        #region  지도 생성 및 표시

        /// <summary>
        /// Kept so View_OnClose can clear this scene's updated mark.
        /// </summary>
        private string _sceneName;

        [SerializeField] private LocalizedString _notRegisteredLocalizedString;
        [SerializeField] private LocalizedString _unlockedMapLocalizedString;

        [SerializeField] private Sprite _notRegisteredSprite;
        [SerializeField] private Sprite _unlockedMapSprite;

        private Tilemap _currentTilemap;

        [SerializeField] private Image _informationImageView; // 2. 정보 Image(미등록된 지도 등, 정보를 보여줌)
        [SerializeField] private TextMeshProUGUI _informationTextView; // 2. 정보 텍스트(미등록된 지도 등, 정보를 보여줌)

        [SerializeField] private CanvasGroup _themeMapCanvasGroup;
        private GameObject _currentCreatedThemeMapGameObject;

        /// <summary>
        /// Markers use PPU * DOWNSIZE_SCALE = 3.2 UI units per tilemap unit, while the marker area
        /// is sized at the full 16 per unit.
        /// </summary>
        private const int PPU = 16;
        private const float DOWNSIZE_SCALE = 0.2f;

        #endregion

        /// <summary>
        /// The same instance is passed to Pause and Resume so the two calls pair up.
        /// </summary>
        private PauseResumeExecuteInfo _pauseResumeExecuteInfo = new PauseResumeExecuteInfo("MiniMapPageUIViewModel", null, null);
        private List<MarkerInfo> _markerInfos = new();

        /// <summary>
        /// Links a marker's RectTransform to the world object it follows; IsUnregistered is set by
        /// the unregister event and acted on in the next Update.
        /// </summary>
        private class MarkerInfo
        {
            public RectTransform MarkerRectTransform;
            public Transform TrackingObjectTransform;
            public bool IsUnregistered;
        }

        protected override void View_OnOpen(IUIData viewData = null)
        {
            base.View_OnOpen(viewData);

            // Returning here skips the pause and the event subscriptions, yet View_OnClose still
            // resumes and unsubscribes.
            if (viewData is not MiniMapUIData data) return;
            // Set for every opening: closing clears this scene's "updated" mark, also after a notice.
            _sceneName = data.SceneName;

            if (!MiniMapDataHandler.IsRegistered(data.SceneName) || data.CurrentTilemap == null)
            {
                // 등록되지 않은 지도, 지도 표시 안함 -> 등록되지 않은 연구소의 지도라는 피드백 필요함
                _mapImageView.enabled = false;
                _themeMapCanvasGroup.alpha = 0f;
                _informationImageView.sprite = _notRegisteredSprite;
                _informationTextView.text = _notRegisteredLocalizedString.GetLocalizedString();
                _informationImageView.enabled = true;
                _informationTextView.enabled = true;
                _sceneNameView.gameObject.SetActive(false);
            }
            else if (!MiniMapDataHandler.IsUnlocked(data.SceneName))
            {
                // 아이템과 스킬 조건 등으로 지도가 잠긴 경우 -> 잠긴 지도라는 피드백 필요함
                _mapImageView.enabled = false;
                _themeMapCanvasGroup.alpha = 0f;
                _informationImageView.sprite = _unlockedMapSprite;
                _informationTextView.text = _unlockedMapLocalizedString.GetLocalizedString();
                _informationImageView.enabled = true;
                _informationTextView.enabled = true;
                _sceneNameView.gameObject.SetActive(false);
            }
            else
            {
                _informationImageView.enabled = false;
                _informationTextView.enabled = false;
                _mapImageView.SetNativeSize();
                _mapImageView.enabled = true;

                _currentTilemap = data.CurrentTilemap;
                Transform playerTransform = data.PlayerTransform;
                IEnumerable<IMarkable> markables = data.Markables;

                string sceneText = ZoneEnterEffectHandler.ZoneEnterEffectSet[_sceneName]?.EnterText.ZoneText.GetLocalizedString();
                if (string.IsNullOrEmpty(sceneText))
                {
                    Debug.LogWarning("[지도] " + _sceneName + "씬에 해당하는 현지화 텍스트가 존재하지 않습니다.");
                }

                // Returns before the scene name, markers, pause and event subscriptions are set
                // up, with the map image already enabled.
                if (!playerTransform)
                {
                    Debug.LogError("[지도] 플레이어 캐릭터를 찾을 수 없습니다.");
                    return;
                }

                _sceneNameView.gameObject.SetActive(true);
                _sceneNameView.text = sceneText;

                // The first MiniMapData whose Item1 equals the scene name; if none exists, the
                // marker area and theme map keep their previous state.
                MiniMapData miniMapData = ContentDatabaseHandler
                    .QueryUniqueKeyTable<MiniMapData>(x => x.Item1.Equals(_sceneName))
                    .FirstOrDefault();

                if (miniMapData != null)
                {
                    SetMarkerAreaRectTransform(miniMapData.Sprite);

                    if (miniMapData.ThemeInformationPrefab != null)
                    {
                        // Destroys the previous opening's theme instance so reopening does not
                        // stack copies.
                        if (_currentCreatedThemeMapGameObject != null)
                        {
                            Destroy(_currentCreatedThemeMapGameObject);
                        }

                        _currentCreatedThemeMapGameObject = Instantiate(miniMapData.ThemeInformationPrefab, _themeMapCanvasGroup.transform);
                        _themeMapCanvasGroup.alpha = 1f;
                    }
                    else
                    {
                        _themeMapCanvasGroup.alpha = 0f;
                    }
                }

                // Groups are rebuilt and the marker list cleared only here, before the initial
                // markers are added.
                if (_currentTilemap != null && markables != null)
                {
                    InstantiateMarkerGroups();
                    _markerInfos.Clear();

                    foreach (IMarkable markable in markables)
                    {
                        InstantiateMarker(markable);
                    }

                    // Runs after all markers exist so the player marker already has its synced
                    // position.
                    CorrectMapImagePosition();
                }
            }

            // Reached by all three branches; only the missing-player return skips it.
            _informationImageView.SetNativeSize();

            PauseController.Pause(PauseType.UI, _pauseResumeExecuteInfo);
            // Subscribed after the initial markers, so markables added later go through
            // InstantiateMarker too.
            MarkableObjectRegister.OnMarkerRegistered += InstantiateMarker;
            MarkableObjectRegister.OnMarkerUnregistered += SetMarkerUnregistered;
        }

        protected override void View_OnClose(PageUIView sender)
        {
            MarkableObjectRegister.OnMarkerRegistered -= InstantiateMarker;
            MarkableObjectRegister.OnMarkerUnregistered -= SetMarkerUnregistered;

            if (_markerGroupDictionary != null)
            {
                // Markers are parented to the group objects, so destroying a group also removes
                // its markers.
                foreach (var markerGroup in _markerGroupDictionary.Values.Where(marker => marker.Transform != null))
                {
                    Destroy(markerGroup.Transform.gameObject);
                }
            }

            // Null makes register events that arrive after closing create nothing.
            _markerGroupDictionary = null;
            _markerInfos.Clear();
            PauseController.Resume(PauseType.UI, _pauseResumeExecuteInfo);
            MiniMapDataHandler.RemoveSceneFromUpdatedInList(_sceneName);
        }

        public void GetInputDirection(PassiveInputProcessor processor)
        {
            // Negated so the map moves opposite to the input; e.g. pushing right slides the map
            // left and reveals more on the right.
            _direction = -processor.RawDoubleAxis;
        }

        public void ToggleGateMarkerIcon()
        {
            // Only flips the shared flag; this class does not read it.
            MiniMapDataHandler.ExposeGateMarkerDestination = !MiniMapDataHandler.ExposeGateMarkerDestination;
        }

        private void Update()
        {
            // Example: direction (1, 0), speed 30, deltaTime 0.02 moves the map 0.6 units right.
            var delta = new Vector3(_direction.x, _direction.y, 0) * (_moveSpeed * UnityEngine.Time.deltaTime);
            _mapImageView.rectTransform.anchoredPosition = (Vector3)_mapImageView.rectTransform.anchoredPosition + delta;

            if (_markerInfos.Count > 0)
            {
                for (int i = 0; i < _markerInfos.Count; i++)
                {
                    MarkerInfo markerInfo = _markerInfos[i];

                    // Removing at index i shifts the next element into i, so i-- makes the loop
                    // visit it.
                    if (markerInfo.IsUnregistered || markerInfo.TrackingObjectTransform == null)
                    {
                        _markerInfos.Remove(markerInfo);
                        Destroy(markerInfo.MarkerRectTransform.gameObject);
                        i--;
                    }
                    else
                    {
                        SyncMakerPosition(markerInfo);
                    }
                }
            }
        }

        private void InstantiateMarkerGroups()
        {
            // Zero offsets with anchors 0..1, a copied pivot and unit scale make the group rect
            // cover exactly the same rect as _markerArea.
            void SyncRectTransform(RectTransform markerGroupRT, RectTransform parentRT)
            {
                if (markerGroupRT == null || parentRT == null)
                {
                    Debug.LogWarning("[지도] 지도 마커 그룹 혹은 마커 그룹의 부모 오브젝트로 부터 RectTransform을 찾을 수 없습니다.");
                    return;
                }

                markerGroupRT.pivot = parentRT.pivot;
                markerGroupRT.anchorMin = Vector2.zero;
                markerGroupRT.anchorMax = Vector2.one;
                markerGroupRT.offsetMin = Vector2.zero;
                markerGroupRT.offsetMax = Vector2.zero;
                markerGroupRT.anchoredPosition = Vector2.zero;
                markerGroupRT.sizeDelta = Vector2.zero;
                markerGroupRT.localScale = Vector3.one;
            }

            _markerGroupDictionary = new();

            foreach (MarkerCategory category in _markerCategorySortingOrder)
            {
                GameObject go = new GameObject(category.ToString(), new Type[] { typeof(RectTransform) });
                go.transform.SetParent(_markerArea);
                SyncRectTransform(go.transform as RectTransform, _markerArea);

                // Npc reuses NormalMarkerGroup; any other unlisted category throws and aborts the
                // opening.
                MinimapMarkerGroupBase<MinimapMarkerView> markerGroup = category switch
                {
                    MarkerCategory.Normal => new NormalMarkerGroup(go.transform),
                    MarkerCategory.Obstacle => new ObstacleMarkerGroup(go.transform),
                    MarkerCategory.Quest => new QuestMarkerGroup(go.transform),
                    MarkerCategory.Gate => new GateMarkerGroup(go.transform),
                    MarkerCategory.Npc => new NormalMarkerGroup(go.transform),
                    MarkerCategory.Player => new PlayerMarkerGroup(go.transform),
                    _ => throw new ArgumentOutOfRangeException()
                };

                _markerGroupDictionary.Add(category, markerGroup);
            }
        }

        private void InstantiateMarker(IMarkable markable)
        {
            // Null or inactive markables get no marker, and neither does any markable while no
            // marker groups were built for this opening. The same handler also receives
            // OnMarkerRegistered while the page is open.
            if (markable == null || !markable.IsActivated || _markerGroupDictionary == null) return;

            // The marker is positioned before it is reparented; because the group rect matches
            // _markerArea, it keeps the same spot.
            MinimapMarkerView markerView = Instantiate(_markerViewPrefabDictionary[markable.Category]).GetComponent<MinimapMarkerView>();
            markerView.Initialize(markable.IconData, _markerArea);

            MarkerInfo markerInfo = new MarkerInfo
            {
                MarkerRectTransform = markerView.rectTransform,
                TrackingObjectTransform = markable.IconData.TargetTransform
            };
            SyncMakerPosition(markerInfo);

            // Throws if the markable's category is missing from _markerCategorySortingOrder, since
            // no group exists for it.
            markerView.transform.SetParent(_markerGroupDictionary[markable.Category].Transform);

            if (markable.Category == MarkerCategory.Player)
            {
                // With several Player markables, the last one created is the one
                // CorrectMapImagePosition uses.
                _playerMarker = markerView.rectTransform;
            }

            _markerInfos.Add(markerInfo);
        }

        private void SyncMakerPosition(MarkerInfo markerInfo)
        {
            // World position to tilemap-local, minus the local bounds centre, so the tilemap
            // centre maps to (0, 0); an object 5 units right of centre lands at x = 16.
            Vector3 localPosition = _currentTilemap.transform.InverseTransformPoint(markerInfo.TrackingObjectTransform.position) - _currentTilemap.localBounds.center;
            markerInfo.MarkerRectTransform.anchoredPosition = localPosition * (PPU * DOWNSIZE_SCALE);
        }

        private void CorrectMapImagePosition()
        {
            // The player marker's position in the masking area's local space; subtracting it puts
            // the player at the masking area's origin.
            Vector3 playerOffset = _maskingArea.InverseTransformPoint(_playerMarker.position);
            _mapImageView.rectTransform.anchoredPosition -= (Vector2)playerOffset;
        }

        private void SetMarkerAreaRectTransform(Sprite sprite)
        {
            List<Vector2> points = new List<Vector2>();

            _mapImageView.sprite = sprite;
            _mapImageView.SetNativeSize();
            // Vertices of physics shape 0, in sprite units relative to the pivot; with no
            // vertices, First() below throws InvalidOperationException.
            _mapImageView.sprite.GetPhysicsShape(0, points);

            // The pivot is in pixels, and y is negated.
            Vector2 pivotOffset = new Vector2(_mapImageView.sprite.pivot.x, -_mapImageView.sprite.pivot.y);

            // Sorting is used only to read the smallest and largest x and y.
            List<Vector2> sortedByX = points.OrderBy(v => v.x).ToList();
            List<Vector2> sortedByY = points.OrderBy(v => v.y).ToList();

            float minX = sortedByX.First().x;
            float maxX = sortedByX.Last().x;
            float minY = sortedByY.First().y;
            float maxY = sortedByY.Last().y;

            float width = maxX - minX;
            float height = maxY - minY;

            // The shape's top-left corner in pixels plus the pivot offset; e.g. minX -10 and maxY
            // 6 give (-160, 96) before the offset, and a 20-unit width gives 320 pixels.
            _markerArea.anchoredPosition = pivotOffset + new Vector2(minX, maxY) * PPU;
            _markerArea.sizeDelta = new Vector2(width, height) * PPU;
        }

        private void SetMarkerUnregistered(IMarkable markable)
        {
            // Matches the first marker that tracks the same transform; it is only flagged here and
            // removed in the next Update.
            MarkerInfo markerInfo = _markerInfos.Find(x => x.TrackingObjectTransform.Equals(markable.IconData.TargetTransform));
            if (markerInfo != null)
            {
                markerInfo.IsUnregistered = true;
            }
        }
    }
}
