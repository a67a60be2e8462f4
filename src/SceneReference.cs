using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A scene chosen in the inspector, kept by its path ("Assets/.../Name.unity"); its name is what
/// SceneManager loads it by.
/// </summary>
[Serializable]
public class SceneReference : IEquatable<SceneReference>
{
    [SerializeField] private string _scenePath = string.Empty;

    public string ScenePath => _scenePath;

    public string SceneName => Path.GetFileNameWithoutExtension(_scenePath ?? string.Empty);

    public bool Equals(SceneReference other) => other != null && ScenePath == other.ScenePath;

    public override bool Equals(object obj) => obj is SceneReference other && Equals(other);

    public override int GetHashCode() => (ScenePath ?? string.Empty).GetHashCode();

    public override string ToString() => SceneName;

    public static implicit operator string(SceneReference sceneReference) => sceneReference?.SceneName;
}
