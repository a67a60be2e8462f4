// Stand-in for UnityEngine.MaterialPropertyBlock (Unity engine): per-renderer property values kept by property id.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();
        public bool isEmpty => values.Count == 0;
        public void Clear() => values.Clear();
        internal MaterialPropertyBlock Copy() { var b = new MaterialPropertyBlock(); b.CopyFrom(this); return b; }
        internal void CopyFrom(MaterialPropertyBlock other) { foreach (var p in other.values) values[p.Key] = p.Value; }
        T Get<T>(int id) => values.TryGetValue(id, out var v) && v is T t ? t : default;
        public bool HasProperty(string name) => values.ContainsKey(Shader.PropertyToID(name));
        public bool HasProperty(int nameID) => values.ContainsKey(nameID);
        public bool HasFloat(int nameID) => values.TryGetValue(nameID, out var v) && v is float;
        public bool HasColor(int nameID) => values.TryGetValue(nameID, out var v) && v is Color;
        public bool HasTexture(int nameID) => values.TryGetValue(nameID, out var v) && v is Texture;
        public bool HasVector(int nameID) => values.TryGetValue(nameID, out var v) && v is Vector4;
        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int nameID, float value) => values[nameID] = value;
        public void SetInt(string name, int value) => values[Shader.PropertyToID(name)] = (float)value;
        public void SetInt(int nameID, int value) => values[nameID] = (float)value;
        /// <summary>
        /// SetInteger stores the value as a float here, the same as SetInt, whereas Unity keeps it
        /// as a true integer property.
        /// </summary>
        public void SetInteger(string name, int value) => values[Shader.PropertyToID(name)] = (float)value;
        public void SetInteger(int nameID, int value) => values[nameID] = (float)value;
        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
        public void SetColor(int nameID, Color value) => values[nameID] = value;
        public void SetVector(string name, Vector4 value) => values[Shader.PropertyToID(name)] = value;
        public void SetVector(int nameID, Vector4 value) => values[nameID] = value;
        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;
        public void SetTexture(int nameID, Texture value) => values[nameID] = value;
        public void SetMatrix(string name, Matrix4x4 value) => values[Shader.PropertyToID(name)] = value;
        public void SetMatrix(int nameID, Matrix4x4 value) => values[nameID] = value;
        public void SetFloatArray(string name, float[] value) => values[Shader.PropertyToID(name)] = value;
        public void SetFloatArray(int nameID, float[] value) => values[nameID] = value;
        public void SetVectorArray(string name, Vector4[] value) => values[Shader.PropertyToID(name)] = value;
        public void SetVectorArray(int nameID, Vector4[] value) => values[nameID] = value;
        public float GetFloat(string name) => Get<float>(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => Get<float>(nameID);
        public int GetInt(string name) => (int)Get<float>(Shader.PropertyToID(name));
        public int GetInt(int nameID) => (int)Get<float>(nameID);
        public int GetInteger(string name) => (int)Get<float>(Shader.PropertyToID(name));
        public int GetInteger(int nameID) => (int)Get<float>(nameID);
        public Color GetColor(string name) => Get<Color>(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => Get<Color>(nameID);
        public Vector4 GetVector(string name) => Get<Vector4>(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID) => Get<Vector4>(nameID);
        public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => Get<Texture>(nameID);
        public Matrix4x4 GetMatrix(string name) => Get<Matrix4x4>(Shader.PropertyToID(name));
        public Matrix4x4 GetMatrix(int nameID) => Get<Matrix4x4>(nameID);
    }
}
