/*
 * Drives the grid-space tile shader on one renderer from an IGridSpaceMaterial, using a serialized
 * default when none is assigned. In play mode the two textures and seven remap colors go into a
 * MaterialPropertyBlock, so they apply per renderer. In the editor they are written to the shared
 * material that OnValidate creates fresh from the GridSpaceTile shader graph. A global shader
 * keyword shows the guide tile: an editor button toggles it, and it is switched off when the game
 * loads.
 */
using NaughtyAttributes;
using UnityEngine;


namespace TalviNex.GridBuildingSystem
{
    [RequireComponent(typeof(Renderer))]
    public class GridSpaceTileHandler : MonoBehaviour
    {
        [SerializeField] private Renderer _renderer;
        [SerializeField] private DefaultGridSpaceMaterial _defaultGridSpaceMaterial;

        private static readonly int SHADER_PROPERTY_TILE_TEX = Shader.PropertyToID("_TileTex");
        private static readonly int SHADER_PROPERTY_MAP_TEX = Shader.PropertyToID("_MapTex");

        private IGridSpaceMaterial _gridSpaceMaterial;
        private Material _material;
        private MaterialPropertyBlock _materialPropertyBlock;
        private const string KEYWORD = "SHOW_GUIDETILE";

        /// <summary>
        /// The getter returns the default until a material is assigned, and assigning null stores
        /// the default. The setter pushes the properties to the shader at once.
        /// </summary>
        public IGridSpaceMaterial GridSpaceMaterial
        {
            get => _gridSpaceMaterial ?? _defaultGridSpaceMaterial;
            set
            {
                _gridSpaceMaterial = value ?? _defaultGridSpaceMaterial;
                SetMaterialProperties(_gridSpaceMaterial);
            }
        }

        private void SetMaterialProperties(IGridSpaceMaterial gridSpaceMaterial)
        {
            if (Application.isPlaying)
            {
                // The block is created on first use and then reused for later updates.
                if (_materialPropertyBlock == null)
                {
                    _materialPropertyBlock = new MaterialPropertyBlock();
                }

                // Reads the renderer's current block first, so any other properties already on the
                // block are kept. Only the properties below are overwritten.
                _renderer.GetPropertyBlock(_materialPropertyBlock);

                _materialPropertyBlock.SetTexture(SHADER_PROPERTY_TILE_TEX, gridSpaceMaterial.BaseTexture);
                // Only play mode uses GetMapTexture. The editor path writes Texture2D.blackTexture
                // instead.
                _materialPropertyBlock.SetTexture(SHADER_PROPERTY_MAP_TEX, gridSpaceMaterial.GetMapTexture());

                var paletteMaterial = gridSpaceMaterial.PaletteMaterial;
                if (paletteMaterial)
                {
                    _materialPropertyBlock.SetColor("_RemapColor_Red", paletteMaterial.GetColor("_RemapColor_Red"));
                    _materialPropertyBlock.SetColor("_RemapColor_Yellow", paletteMaterial.GetColor("_RemapColor_Yellow"));
                    _materialPropertyBlock.SetColor("_RemapColor_Green", paletteMaterial.GetColor("_RemapColor_Green"));
                    _materialPropertyBlock.SetColor("_RemapColor_Cyan", paletteMaterial.GetColor("_RemapColor_Cyan"));
                    _materialPropertyBlock.SetColor("_RemapColor_Blue", paletteMaterial.GetColor("_RemapColor_Blue"));
                    _materialPropertyBlock.SetColor("_RemapColor_Magenta", paletteMaterial.GetColor("_RemapColor_Magenta"));
                    _materialPropertyBlock.SetColor("_RemapColor_White", paletteMaterial.GetColor("_RemapColor_White"));
                }
                else
                {
                    // Without a palette material, all seven remap colors become Color.black *
                    // 0.5f. That is (0,0,0,0.5), because the multiplication scales alpha too.
                    _materialPropertyBlock.SetColor("_RemapColor_Red", Color.black * 0.5f);
                    _materialPropertyBlock.SetColor("_RemapColor_Yellow", Color.black * 0.5f);
                    _materialPropertyBlock.SetColor("_RemapColor_Green", Color.black * 0.5f);
                    _materialPropertyBlock.SetColor("_RemapColor_Cyan", Color.black * 0.5f);
                    _materialPropertyBlock.SetColor("_RemapColor_Blue", Color.black * 0.5f);
                    _materialPropertyBlock.SetColor("_RemapColor_Magenta", Color.black * 0.5f);
                    _materialPropertyBlock.SetColor("_RemapColor_White", Color.black * 0.5f);
                }
                
                _renderer.SetPropertyBlock(_materialPropertyBlock);
            }
            else
            {
                // Outside play mode the shared material is edited directly. This is the material
                // OnValidate just created and assigned.
                _renderer.sharedMaterial.SetTexture(SHADER_PROPERTY_TILE_TEX, gridSpaceMaterial.BaseTexture);
                _renderer.sharedMaterial.SetTexture(SHADER_PROPERTY_MAP_TEX, Texture2D.blackTexture);
                _renderer.sharedMaterial.SetColor("_RemapColor_Red", Color.black * 0.5f);
                _renderer.sharedMaterial.SetColor("_RemapColor_Yellow", Color.black * 0.5f);
                _renderer.sharedMaterial.SetColor("_RemapColor_Green", Color.black * 0.5f);
                _renderer.sharedMaterial.SetColor("_RemapColor_Cyan", Color.black * 0.5f);
                _renderer.sharedMaterial.SetColor("_RemapColor_Blue", Color.black * 0.5f);
                _renderer.sharedMaterial.SetColor("_RemapColor_Magenta", Color.black * 0.5f);
                _renderer.sharedMaterial.SetColor("_RemapColor_White", Color.black * 0.5f);
            }
        }

        [RuntimeInitializeOnLoadMethod]
        private static void DisableDebugKeyword()
        {
            // Runs as the runtime loads, so a guide tile left switched on in the editor starts off
            // in play.
            Shader.DisableKeyword(KEYWORD);
        }

        private void OnValidate()
        {
            if (!_renderer)
            {
                _renderer = GetComponent<Renderer>();
            }

            // The previously generated material is destroyed before a new one is made, so repeated
            // validation does not pile up material instances.
            if (_material)
            {
                DestroyImmediate(_material);
                _material = null;
            }
            
            _material = new Material(Shader.Find("Shader Graphs/GridSpaceTile"));
            _renderer.sharedMaterial = _material;

            // Defaults are pushed only when a default asset is assigned. Otherwise the new
            // material keeps the shader's own values.
            if (_defaultGridSpaceMaterial)
            {
                SetMaterialProperties(_defaultGridSpaceMaterial);
            }
        }

        [Button("가이드 타일", EButtonEnableMode.Editor)]
        private void Editor_ToggleGuideTile()
        {
            // The keyword is global, so toggling it affects every material whose shader uses it,
            // not just this tile.
            if (Shader.IsKeywordEnabled(KEYWORD))
            {
                Shader.DisableKeyword(KEYWORD);
            }
            else
            {
                Shader.EnableKeyword(KEYWORD);
            }
        }
    }
}
