/*
 * Shows a paused, full-screen minimap of the current scene. Initialized takes the scene name,
 * tilemap, player transform and markable objects from args. It sets the map sprite and a marker
 * area sized to the sprite's physics-shape bounds, then builds one group per listed category. Each
 * activated markable gets a marker placed by its tilemap position, and the map is shifted so the
 * player marker lines up with the mask. The game stays paused and the HUD hidden until OnClose,
 * hooked to OnClosed, undoes both. Update pans the map by the direction from GetInputDirection.
 */
using GameplayIngredients;
using TalviNex.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.MiniMap;
using TalviNex.UI.Core.UVMP.Components.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

namespace TalviNex
{
    // 미니맵 팝업을 관리하는 클래스
    public class MiniMapPopup : AnimatedPopup
    {
        /// <summary>
        /// Pixels per world unit. It is used both to size the marker area and to scale marker
        /// positions.
        /// </summary>
        private const int PPU = 16;
        /// <summary>
        /// Combined with PPU, one tilemap unit becomes 0.2 × 16 = 3.2 UI units.
        /// </summary>
        private const float DOWNSIZE_SCALE = 0.2f;
        [SerializeField] private TextMeshProUGUI _sceneNameView;
        [SerializeField] private Image _mapImageView;
        [SerializeField] private RectTransform _maskingArea;
        [SerializeField] private RectTransform _markerArea;
        /// <summary>
        /// Groups are created under _markerArea in this order. Only these categories get a group,
        /// and a markable of any other category throws KeyNotFoundException in InstantiateMarker.
        /// </summary>
        [SerializeField] private List<MarkerCategory> _markerCategorySortingOrder;
        [SerializeField] private MarkerViewPrefabSerializableDictionary _markerViewPrefabDictionary;
        /// <summary>
        /// Pan speed in anchored-position units per second.
        /// </summary>
        [SerializeField] private float _moveSpeed = 30f;

        private Vector2 _direction = Vector2.zero;
        private Dictionary<MarkerCategory, MinimapMarkerGroupBase<MinimapMarkerView>> _markerGroupDictionary = null;
        /// <summary>
        /// Set by InstantiateMarker for the Player marker. CorrectMapImagePosition needs it.
        /// </summary>
        private RectTransform _playerMarker = null;
        private string _sceneName;

        private static MiniMapPopup _defaultPopupPrefab = null;
        [RuntimeInitializeOnLoadMethod]
        private static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<MiniMapPopup>();
        }

        protected override string _popupActionMap => "UI.MiniMap";

        // 미니맵 팝업이 Enable될 때 호출되는 메서드
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            // args parsing : MiniMapManager클래스에 의해 삽입되는 인자들. 현재 씬 이름, 그리고 마커 정보가 출력되어야 하는 게임오브젝트
            _sceneName = args[0] as string;
            // These as-casts give null for a wrong type. The null cases are checked below.
            Tilemap mapTileData = args[1] as Tilemap;
            Transform player = args[2] as Transform;
            IEnumerable<IMarkable> markables = args[3] as IEnumerable<IMarkable>;

            // 팝업 소환
            base.Initialized(navigationalUIStack, args);

            string zoneText = null;
            // If the indexer gives no ZoneEnterEffect, zoneText stays null and the scene-name
            // label ends up empty.
            if (ZoneEnterEffectHandler.ZoneEnterEffectSet[_sceneName] is ZoneEnterEffect effect)
            {
                zoneText = effect.EnterText.ZoneText.GetLocalizedString();
            }

            if (string.IsNullOrEmpty(zoneText))
            {
                Debug.LogWarning($"[지도 팝업] {_sceneName}씬에 해당하는 현지화 텍스트가 존재하지 않습니다.");
            }

            // With no player, the method returns before pausing, hiding the HUD or hooking
            // OnClose, so none of these happen for this opening.
            if (!player)
            {
                Debug.LogError($"[지도 팝업] 플레이어 캐릭터를 찾을 수 없습니다.");
                return;
            }

            _mapImageView.SetNativeSize();
            _sceneNameView.text = zoneText;

            // Takes the first MiniMapData keyed by this scene name. If there is none, the map
            // sprite and marker area keep their prefab values.
            MiniMapData data = ContentDatabaseHandler.QueryUniqueKeyTable<MiniMapData>((x) => x.Item1.Equals(_sceneName)).FirstOrDefault();
            if (data is not null)
            {
                SetMarkerAreaRectTransform(data.Sprite);
            }

            // Markers and map centering need both a tilemap and markables.
            if (mapTileData != null && markables != null)
            {
                InstantiateMarkerGroups();

                foreach(var markable in markables)
                {
                    InstantiateMarker(mapTileData, markable);
                }

                // 이미지 조정
                CorrectMapImagePosition();
            }

            // 게임 일시정지
            PauseController.Pause(PauseType.FullScreen, new PauseResumeExecuteInfo(this, null));

            // HUD 가림
            HUDVisibilityController.Hide(HUDType.All);

            // OnClosed gains the handler on each Initialized call.
            OnClosed += OnClose;
        }

        /// <summary>
        /// Builds a fresh dictionary of groups, one empty GameObject per category named after it. A
        /// category without a case here throws ArgumentOutOfRangeException.
        /// </summary>
        private void InstantiateMarkerGroups()
        {
            _markerGroupDictionary = new Dictionary<MarkerCategory, MinimapMarkerGroupBase<MinimapMarkerView>>();
            foreach(MarkerCategory category in _markerCategorySortingOrder)
            {
                GameObject go = new GameObject(category.ToString());
                go.transform.SetParent(_markerArea);

                MinimapMarkerGroupBase<MinimapMarkerView> group = category switch
                {
                    MarkerCategory.Normal => new NormalMarkerGroup(go.transform),
                    MarkerCategory.Obstacle => new ObstacleMarkerGroup(go.transform),
                    MarkerCategory.Quest => new QuestMarkerGroup(go.transform),
                    MarkerCategory.Gate => new GateMarkerGroup(go.transform),
                    MarkerCategory.Player => new PlayerMarkerGroup(go.transform),
                    _ => throw new ArgumentOutOfRangeException()
                };

                _markerGroupDictionary.Add(category, group);
            }
        }

        /// <summary>
        /// Null and deactivated markables get no marker. The prefab comes from
        /// _markerViewPrefabDictionary by category, so each category used needs an entry there.
        /// </summary>
        private void InstantiateMarker(Tilemap tilemap, IMarkable markable)
        {
            if(markable is null)
            {
                return;
            }

            if (!markable.IsActivated)
            {
                return;
            }

            var instance = Instantiate(_markerViewPrefabDictionary[markable.Category]).GetComponent<MinimapMarkerView>();
            instance.Initialize(markable.IconData, _markerArea);

            // The position is set before reparenting. SetParent's default keeps the world
            // position, so the marker stays where it was placed.
            SyncMakerPosition(instance.rectTransform, tilemap, markable.IconData.TargetTransform);

            instance.transform.SetParent(_markerGroupDictionary[markable.Category].Transform);

            if (markable.Category == MarkerCategory.Player)
            {
                _playerMarker = instance.rectTransform;
            }
        }

        /// <summary>
        /// Example: a target at tilemap-local (10, 4) with bounds center (5, 2) gives (5, 2) × 3.2
        /// = (16, 6.4). z is dropped in the Vector2 conversion.
        /// </summary>
        private void SyncMakerPosition(RectTransform markerTransform, Tilemap tilemap, Transform targetTransform)
        {
            // 로컬 좌표계를 Tilemap의 Transform 기준으로 변환
            Vector3 tilemapLocalPosition = tilemap.transform.InverseTransformPoint(targetTransform.position) - tilemap.localBounds.center;

            markerTransform.anchoredPosition = tilemapLocalPosition * (DOWNSIZE_SCALE * PPU);
        }

        /// <summary>
        /// Takes the player marker's offset from the mask's origin in mask-local space and moves
        /// the map image back by that amount. It needs _playerMarker, which is only set when an
        /// activated Player markable exists.
        /// </summary>
        private void CorrectMapImagePosition()
        {
            // MiniMapMarker_PlayerPosition 오브젝트의 위치와 MiniMapMask 오브젝트 인스펙터로부터 변하지 않는 맵 데이터의 좌표 값의 차이를 계산함.
            Vector3 playerPositionOffset = _maskingArea.InverseTransformPoint(_playerMarker.position);
            // MiniMapMask 오브젝트의 위치를 차이만큼 이동시킴.
            _mapImageView.rectTransform.anchoredPosition -= new Vector2(playerPositionOffset.x, playerPositionOffset.y);
        }

        /// <summary>
        /// Fits _markerArea to the bounding box of the sprite's first physics shape. The sprite
        /// must have one, because First() throws on an empty list. Shape points are in units and
        /// the pivot is in pixels, so the sprite is taken to use PPU pixels per unit.
        /// </summary>
        private void SetMarkerAreaRectTransform(Sprite sprite)
        {
            var physicsShapePoints = new List<Vector2>();

            _mapImageView.sprite = sprite;
            _mapImageView.SetNativeSize();

            // 경계선 찾기
            _mapImageView.sprite.GetPhysicsShape(0, physicsShapePoints);

            // The pivot's y is negated so it measures downward.
            Vector2 spritePivotToPixel = new Vector2(_mapImageView.sprite.pivot.x, -_mapImageView.sprite.pivot.y);

            // physicsShapePoints 리스트를 각각 X, Y 좌표 기준으로 리스트 정렬
            var xSortedList = physicsShapePoints.OrderBy((v) => v.x).ToList();
            var ySortedList = physicsShapePoints.OrderBy((v) => v.y).ToList();

            // 경계선 최소 x값, 경계선 최대 x값, 경계선 최대 y값, 경계선 최소 y값 = 잘라야할 지도 부분
            float xmin = xSortedList.First().x;
            // Example: pivot (32, 48) px and a shape spanning x −2..2, y −3..3 give
            // anchoredPosition (32, −48) + (−2, 3) × 16 = (0, 0) and a size of (4, 6) × 16 = (64,
            // 96).
            float xmax = xSortedList.Last().x;
            float ymin = ySortedList.First().y;
            float ymax = ySortedList.Last().y;

            // 경계선 너비, 경계선 높이 = 잘라낸 지도의 최종 크기
            float width = xmax - xmin;
            float height = ymax - ymin;

            // Pivot과 경계선 좌하단 사이 유닛 계산
            Vector2 spriteBorderMinToBottomLeftPivot = spritePivotToPixel + new Vector2(xmin, ymax) * PPU;

            // 좌하단 좌표 = markerArea Pivot의 지도 부분까지의 상대 좌표
            _markerArea.anchoredPosition = spriteBorderMinToBottomLeftPivot;
            // 경계선 너비, 높이 = markerArea의 크기 할당
            _markerArea.sizeDelta = new Vector2(width, height) * PPU;
        }

        // 미니맵 팝업이 닫힐 때 호출되는 메서드
        private void OnClose()
        {
            // 게임 정지 상태 해제
            PauseController.Resume(PauseType.FullScreen, new PauseResumeExecuteInfo(this, null));

            // Runs alongside unpausing and showing the HUD.
            MiniMapDataHandler.RemoveSceneFromUpdatedInList(_sceneName);

            // HUD 보여줌
            HUDVisibilityController.Show(HUDType.All);
        }

        /// <summary>
        /// Pans every frame without any bound. Example: direction (1, 0), speed 30 and deltaTime
        /// 0.02 move the map 0.6 units right.
        /// </summary>
        private void Update()
        {
            Vector3 localPosition = _mapImageView.rectTransform.anchoredPosition;
            Vector3 localOffset = new Vector3(_direction.x, _direction.y, 0) * (_moveSpeed * UnityEngine.Time.deltaTime);
            Vector3 nextPosition = localPosition + localOffset;
            _mapImageView.rectTransform.anchoredPosition = nextPosition;
        }

        public void GetInputDirection(PassiveInputProcessor processor)
        {
            // The input is negated, so pushing right slides the map left and the view moves right.
            _direction = -processor.RawDoubleAxis;
        }

        /// <summary>
        /// Flips a flag in MiniMapDataHandler; this popup does not read the flag itself.
        /// </summary>
        public void ToggleGateMarkerIcon()
        {
            MiniMapDataHandler.ExposeGateMarkerDestination = !MiniMapDataHandler.ExposeGateMarkerDestination;
        }

        /// <summary>
        /// The tilemapTransform parameter is the Tilemap itself. Its place in args matches args[1]
        /// in Initialized.
        /// </summary>
        public static void Show(MiniMapPopup popupPrefab, bool hideOtherUIs, string sceneName, Tilemap tilemapTransform, Transform playerTransform, IEnumerable<IMarkable> markables)
        {
            PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, sceneName, tilemapTransform, playerTransform, markables);
        }

        public static void Show(bool hideOtherUIs, string sceneName, Tilemap tilemapTransform, Transform playerTransform, IEnumerable<IMarkable> markables)
        {
            PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, sceneName, tilemapTransform, playerTransform, markables);
        }
    }
}
