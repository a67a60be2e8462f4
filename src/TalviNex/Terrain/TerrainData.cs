/*
 * Describes one terrain type by name, GUID, tile and a list of feature templates.
 * CreateTerrainFeatures turns those templates into live features for a handler and merges in any
 * handler override that targets this terrain's GUID.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Terrain
{
    [Serializable]
    public class TerrainData : ITerrainFeatureProvider
    {
        [field: SerializeField, FormerlySerializedAs("<TerrainName>k__BackingField")]
        public string Name { get; private set; }
        [field: SerializeField]
        public string GUID { get; private set; }
        [field: SerializeField]
        public TerrainTile Tile { get; private set; }
        [field: SerializeReference, SubclassSelector]
        [field: FormerlySerializedAs("_features")]
        public ITerrainFeature[] Features { get; private set; }

        public ITerrainFeature[] CreateTerrainFeatures(TerrainFeatureHandler owner)
        {
            TerrainFeatureOverrideData targetOverride = null;
            // With global settings excluded, only the matching override's features are built, and
            // no match yields an empty array.
            if (owner.ExcludeGlobalSettings)
            {
                targetOverride = owner.TerrainFeatureOverrides.FirstOrDefault(x => x.TargetTerrainGUID == GUID);
                if (targetOverride == null)
                    return Array.Empty<ITerrainFeature>();
                return targetOverride.Features.Select(f => f.Create(owner, this)).ToArray();
            }

            // The copy leaves the serialized templates untouched while overrides are merged in.
            var resultList = Features.ToList();
            targetOverride = owner.TerrainFeatureOverrides.FirstOrDefault(x => x.TargetTerrainGUID == GUID);
            if (targetOverride != null)
            {
                foreach (var f in targetOverride.Features)
                {
                    var type = f.GetType();
                    // Matching is by exact runtime type, and only the first feature of that type
                    // is found.
                    var index = resultList.FindIndex(f => f.GetType() == type);
                    // Globals of a type are replaced in place, and a later override of the same
                    // type replaces the earlier one. Types not among the globals are appended
                    // every time. For example, globals [A1,B1] with override [B2,C2,C3,B3] give
                    // [A1,B3,C2,C3].
                    if (index == -1 || index >= Features.Length)
                        resultList.Add(f);
                    else
                    {
                        resultList.RemoveAt(index);
                        resultList.Insert(index, f);
                    }
                }
            }
            return resultList.Select(f => f.Create(owner, this)).ToArray();
        }
    }
}
