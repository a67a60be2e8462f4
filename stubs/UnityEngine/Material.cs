// Stand-in for UnityEngine.Material (Unity engine): a shader reference with property values and keywords kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly MaterialPropertyBlock _props = new MaterialPropertyBlock();
        readonly HashSet<string> _keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public string[] shaderKeywords { get { var a = new string[_keywords.Count]; _keywords.CopyTo(a); return a; } set { _keywords.Clear(); if (value != null) _keywords.UnionWith(value); } }
        /// <summary>
        /// passCount is fixed at 1 here, whereas Unity returns the number of passes in the
        /// material's shader.
        /// </summary>
        public int passCount => 1;
        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
        public void SetKeyword(string keyword, bool value) { if (value) EnableKeyword(keyword); else DisableKeyword(keyword); }
        public void CopyPropertiesFromMaterial(Material mat) { _props.CopyFrom(mat._props); _keywords.UnionWith(mat._keywords); }
        /// <summary>
        /// Copies every property here, whereas Unity copies only properties that exist in both
        /// materials' shaders.
        /// </summary>
        public void CopyMatchingPropertiesFromMaterial(Material mat) => CopyPropertiesFromMaterial(mat);
        /// <summary>
        /// HasProperty and the other Has checks always return true in this stub, whereas Unity
        /// reports whether the material's shader declares that property.
        /// </summary>
        public bool HasProperty(string name) => true;
        public bool HasProperty(int nameID) => true;
        public bool HasFloat(string name) => true;
        public bool HasFloat(int nameID) => true;
        public bool HasColor(string name) => true;
        public bool HasColor(int nameID) => true;
        public bool HasTexture(string name) => true;
        public bool HasTexture(int nameID) => true;
        public bool HasVector(string name) => true;
        public bool HasVector(int nameID) => true;
        public void SetFloat(string name, float value) => _props.SetFloat(name, value);
        public void SetFloat(int nameID, float value) => _props.SetFloat(nameID, value);
        public void SetInt(string name, int value) => _props.SetInt(name, value);
        public void SetInt(int nameID, int value) => _props.SetInt(nameID, value);
        public void SetInteger(string name, int value) => _props.SetInt(name, value);
        public void SetInteger(int nameID, int value) => _props.SetInt(nameID, value);
        public void SetColor(string name, Color value) => _props.SetColor(name, value);
        public void SetColor(int nameID, Color value) => _props.SetColor(nameID, value);
        public void SetVector(string name, Vector4 value) => _props.SetVector(name, value);
        public void SetVector(int nameID, Vector4 value) => _props.SetVector(nameID, value);
        public void SetTexture(string name, Texture value) => _props.SetTexture(name, value);
        public void SetTexture(int nameID, Texture value) => _props.SetTexture(nameID, value);
        public void SetMatrix(string name, Matrix4x4 value) => _props.SetMatrix(name, value);
        public void SetMatrix(int nameID, Matrix4x4 value) => _props.SetMatrix(nameID, value);
        public void SetFloatArray(string name, float[] values) => _props.SetFloatArray(name, values);
        public void SetFloatArray(int nameID, float[] values) => _props.SetFloatArray(nameID, values);
        public void SetVectorArray(string name, Vector4[] values) => _props.SetVectorArray(name, values);
        public void SetVectorArray(int nameID, Vector4[] values) => _props.SetVectorArray(nameID, values);
        /// <summary>
        /// SetTextureOffset and SetTextureScale do nothing here, whereas Unity stores the texture's
        /// placement on the material.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) { }
        public void SetTextureScale(string name, Vector2 value) { }
        public float GetFloat(string name) => _props.GetFloat(name);
        public float GetFloat(int nameID) => _props.GetFloat(nameID);
        public int GetInt(string name) => _props.GetInt(name);
        public int GetInt(int nameID) => _props.GetInt(nameID);
        public int GetInteger(string name) => _props.GetInt(name);
        public int GetInteger(int nameID) => _props.GetInt(nameID);
        public Color GetColor(string name) => _props.GetColor(name);
        public Color GetColor(int nameID) => _props.GetColor(nameID);
        public Vector4 GetVector(string name) => _props.GetVector(name);
        public Vector4 GetVector(int nameID) => _props.GetVector(nameID);
        public Texture GetTexture(string name) => _props.GetTexture(name);
        public Texture GetTexture(int nameID) => _props.GetTexture(nameID);
        public Matrix4x4 GetMatrix(string name) => _props.GetMatrix(name);
        public Matrix4x4 GetMatrix(int nameID) => _props.GetMatrix(nameID);
    }
}
