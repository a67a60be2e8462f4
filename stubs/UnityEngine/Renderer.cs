// Stand-in for UnityEngine.Renderer (Unity engine): keeps its material, sorting, property block and bounds; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool _enabled = true;
        Material[] _materials = new Material[0];
        MaterialPropertyBlock _block;
        public bool enabled { get => _enabled; set => _enabled = value; }
        /// <summary>
        /// Only the enabled flag and the active state count here. In Unity, isVisible means some
        /// camera currently sees the renderer.
        /// </summary>
        public bool isVisible => _enabled && gameObject != null && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get => SortingLayer.IDToName(sortingLayerID);
            set => sortingLayerID = SortingLayer.NameToID(value);
        }
        public int rendererPriority { get; set; }
        public uint renderingLayerMask { get; set; } = 1;
        public bool forceRenderingOff { get; set; }
        public Bounds bounds { get; set; }
        public Bounds localBounds { get; set; }
        public void ResetBounds() { }
        public void ResetLocalBounds() { localBounds = default; }
        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
        }
        /// <summary>
        /// This returns and sets the shared material. Unity's material getter instead makes a
        /// per-renderer copy the first time it is read.
        /// </summary>
        public Material material
        {
            get => sharedMaterial;
            set => sharedMaterial = value;
        }
        public Material[] sharedMaterials { get => _materials; set => _materials = value ?? new Material[0]; }
        public Material[] materials { get => _materials; set => _materials = value ?? new Material[0]; }
        public void GetSharedMaterials(System.Collections.Generic.List<Material> m) { m.Clear(); m.AddRange(_materials); }
        public void GetMaterials(System.Collections.Generic.List<Material> m) => GetSharedMaterials(m);
        public bool HasPropertyBlock() => _block != null;
        public void SetPropertyBlock(MaterialPropertyBlock properties) => _block = properties == null ? null : properties.Copy();
        /// <summary>
        /// The material index is ignored, so one block serves every material.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) => SetPropertyBlock(properties);
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); if (_block != null) dest.CopyFrom(_block); }
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) => GetPropertyBlock(dest);
    }
}
