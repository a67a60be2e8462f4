/*
 * A debug panel that loads every PropData asset under the "GridBuildingProp" Addressables key when
 * enabled. It draws an IMGUI scroll list with a thumbnail and a button for each prop, and pressing
 * a button hands that prop to the GridCursor found by name in the scene.
 */
using System.Linq;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace TalviNex
{
    public class GridBuildingPlaceTester : MonoBehaviour
    {
        public bool _isOpen = true;
        public PropData[] PropData;

        private Vector2 _scrollPosition;
        private GUISkin _debugIMGUISkin;

        private void OnEnable()
        {
            GetAllPropData();
        }

        private void OnGUI()
        {
            if (!_debugIMGUISkin)
            {
                _debugIMGUISkin = Resources.Load("DebugIMGUI") as GUISkin;
            }

            // The custom skin applies only to this draw; the finally block restores the default
            // skin even if drawing throws, so other OnGUI code is not drawn with it.
            try
            {
                GUI.skin = _debugIMGUISkin;

                if (_isOpen)
                {
                    if (PropData.Length != 0)
                    {
                        // The list is 320 pixels wide and three quarters of the screen high, for
                        // example 810 pixels on a 1080-pixel screen.
                        _scrollPosition = GUILayout.BeginScrollView(_scrollPosition, GUILayout.Width(320), GUILayout.Height(Screen.height * 0.75f));
                        foreach (var data in PropData)
                        {
                            DrawPropData(data);
                        }

                        GUILayout.EndScrollView();
                    }
                    else
                    {
                        GUILayout.Label("PropData가 존재하지 않습니다.");
                    }
                }
            }
            finally
            {
                GUI.skin = null;
            }
        }

        private void Close()
        {
            _isOpen = false;
        }

        private void GetAllPropData()
        {
            // Both loads block the frame via WaitForCompletion. Assets are loaded only when the
            // key resolves to at least one location.
            var locations = Addressables.LoadResourceLocationsAsync("GridBuildingProp").WaitForCompletion();
            if (locations.Count > 0)
            {
                PropData = Addressables.LoadAssetsAsync<PropData>("GridBuildingProp", null).WaitForCompletion().ToArray();
            }
        }

        private void DrawPropData(PropData propData)
        {
            if (propData != null)
            {
                GUILayout.Label(propData.Tiles.First().Sprite.texture, GUILayout.Height(80));
            }

            if (GUILayout.Button(propData.name, GUILayout.Width(280)))
            {
                var gridCursor = GameObject.Find("GridCursor").GetComponent<GridCursor>();
                gridCursor.GetHoldingPropData(propData);
            }
        }
    }
}
