/*
 * Saves and restores a grid space's placed props and its floor and wallpaper materials under a key
 * built from this object's unique ID. Saving walks every prop tilemap cell and records each prop,
 * followed by its child tagged with the parent's instance ID, then stores both material IDs.
 * Loading places parent-less props first and child props second, restores the materials by ID,
 * then raises _onDataLoaded. The coroutine overrides just run the synchronous ISaveSession
 * versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.GridBuildingSystem.Utility;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.Tilemaps;
using TalviNex.Core;
using TalviNex.Save;

namespace TalviNex.GridBuildingSystem
{
    [RequireComponent(typeof(UniqueIDReference))]
    public class GridSpaceSaver : AbstractMonoSavable, ISaveSession
    {
        [FormerlySerializedAs("GridSpace")]
        [SerializeField] private GridSpace _gridSpace;

        [SerializeField] private UnityEvent _onDataLoaded = new();

        /// <summary>
        /// For example, an object whose unique ID is "A1" saves under "A1_gridBuildingSystem".
        /// </summary>
        private string SaveKey => UniqueIDManager.GetUniqueID(this) + "_gridBuildingSystem";

        void ISaveSession.Save()
        {
            var saveData = PackSaveData();
            SaveFunction.Save(SaveKey, saveData);
        }

        void ISaveSession.Load()
        {
            // A failure while loading or unpacking is logged, the stored entry for this key is
            // deleted and both materials are cleared, so the next load starts without that data.
            // Props placed before the failure stay on the grid.
            try
            {
                SaveFunction.Load(SaveKey, out SaveData saveData);
                UnpackSaveData(saveData);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                SaveFunction.DeleteSaveData(SaveKey);
                _gridSpace._floorTileHandler.GridSpaceMaterial = null;
                _gridSpace._wallpaperTileHandler.GridSpaceMaterial = null;
            }

            // Raised after both the successful and the failed path.
            _onDataLoaded?.Invoke();
        }
        
        public override System.Collections.IEnumerator Save()
        {
            ((ISaveSession)this).Save();
            yield break;
        }

        public override System.Collections.IEnumerator Load()
        {
            ((ISaveSession)this).Load();
            yield break;
        }

        private SaveData PackSaveData()
        {
            // A missing material is stored as an empty string; UnpackSaveData maps an empty or
            // null ID back to no material.
            var saveData = new SaveData()
            {
                Props = GetAllPropSaveData(),
                FloorID = _gridSpace._floorTileHandler.GridSpaceMaterial is not GridSpaceMaterial floorMaterial ? string.Empty : floorMaterial.ID,
                WallpaperID = _gridSpace._wallpaperTileHandler.GridSpaceMaterial is not GridSpaceMaterial wallpaperMaterial
                    ? string.Empty
                    : wallpaperMaterial.ID
            };

            return saveData;
        }

        private void UnpackSaveData(SaveData saveData)
        {
            // A null result leaves the grid and materials as they are.
            if (saveData == null)
            {
                return;
            }

            PlaceAllPropByLoadedData(saveData.Props);

            if (string.IsNullOrEmpty(saveData.FloorID))
            {
                _gridSpace._floorTileHandler.GridSpaceMaterial = null;
            }
            else
            {
                PropDatabase.TryGet(saveData.FloorID, out GridSpaceMaterial floorMaterial);
                _gridSpace._floorTileHandler.GridSpaceMaterial = floorMaterial;
            }

            if (string.IsNullOrEmpty(saveData.WallpaperID))
            {
                _gridSpace._wallpaperTileHandler.GridSpaceMaterial = null;
            }
            else
            {
                PropDatabase.TryGet(saveData.WallpaperID, out GridSpaceMaterial wallpaperMaterial);
                _gridSpace._wallpaperTileHandler.GridSpaceMaterial = wallpaperMaterial;
            }
        }

        private List<PropSaveData> GetAllPropSaveData()
        {
            var propSaveDataList = new List<PropSaveData>();

            // Each tilemap's cellBounds is scanned cell by cell, so the cost grows with the area
            // of the bounds, not with the number of props.
            foreach (var tilemap in _gridSpace.PropTilemaps)
            {
                foreach (var tilePosition in tilemap.cellBounds.allPositionsWithin)
                {
                    var propTile = tilemap.GetTile<PropTile>(tilePosition);
                    if (propTile == null)
                    {
                        continue;
                    }

                    // The parent entry leaves ParentInstanceID null, which is what puts it in the
                    // loader's first pass.
                    propSaveDataList.Add(new PropSaveData()
                    {
                        InstanceID = propTile.PropObject.InstanceID,
                        PropID = propTile.PropID,
                        Position = propTile.Position,
                        Rotation = propTile.Rotation,
                        State = propTile.PropObject.FunctionalPropState
                    });

                    if (propTile.HasChild)
                    {
                        var child = propTile.Child;

                        // The child entry is added right after its parent and carries the parent's
                        // instance ID.
                        propSaveDataList.Add(new PropSaveData()
                        {
                            InstanceID = child.PropObject.InstanceID,
                            ParentInstanceID = propTile.PropObject.InstanceID,
                            PropID = child.PropID,
                            Position = child.Position,
                            Rotation = child.Rotation,
                            State = child.PropObject.FunctionalPropState
                        });
                        
                        // Each prop object, child before parent, receives SendSaveMessage after
                        // its entry is recorded.
                        child.PropObject.SendSaveMessage();
                    }
                    
                    propTile.PropObject.SendSaveMessage();
                }
            }

            return propSaveDataList;
        }

        private void PlaceAllPropByLoadedData(List<PropSaveData> propSaveDataList)
        {
            if (propSaveDataList == null || propSaveDataList.Count <= 0)
            {
                return;
            }

            // Where is lazy, so each query filters the list when its loop runs. The parent pass
            // finishes before the child pass starts, so every parent-less prop is on the grid
            // before any child is placed.
            var normalPropList = propSaveDataList.Where(x => string.IsNullOrEmpty(x.ParentInstanceID));
            var childPropList = propSaveDataList.Where(x => !string.IsNullOrEmpty(x.ParentInstanceID));

            foreach (var propSaveData in normalPropList)
            {
                var propTile = _gridSpace.Place(propSaveData.PropID, propSaveData.Position, propSaveData.Rotation, propSaveData.InstanceID);
                // The saved functional state is applied to the PropObject that Place returns,
                // after placement.
                propTile.PropObject.FunctionalPropState = propSaveData.State;
            }

            foreach (var propSaveData in childPropList)
            {
                var propTile = _gridSpace.Place(propSaveData.PropID, propSaveData.Position, propSaveData.Rotation, propSaveData.InstanceID);
                propTile.PropObject.FunctionalPropState = propSaveData.State;
            }
        }
        
        [Serializable]
        public class SaveData
        {
            public List<PropSaveData> Props;
            public string FloorID;
            public string WallpaperID;
        }
    }
}
