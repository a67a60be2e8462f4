/*
 * Lets one gate lead to several scenes. A list of exit entries, each keyed by its scene name, is
 * kept in the editor, and at runtime a key picks the scene and GameLevel that the MonoGate on the
 * same object will use. The first entry is pushed into the MonoGate as its default whenever this
 * component is validated.
 */
using UnityEngine;
using NaughtyAttributes;
using System.Collections.Generic;
using System;
using System.Linq;

namespace TalviNex
{
[RequireComponent(typeof(MonoGate))]
public class MultiExitGate : MonoBehaviour
{
    [Serializable]
    class ExitInfo
    {
        [ReadOnly] public string Key;
        public global::SceneReference SceneReference;
        public GameLevel GameLevel;

        /// <summary>
        /// Key mirrors the scene name, so two entries pointing at the same scene share a key.
        /// </summary>
        public void SetKeyValueBySceneName()
        {
            Key = SceneReference.SceneName;
        }
    }

    [SerializeField, ReadOnly]
    MonoGate _monoGate;
    [SerializeField, InfoBox("가장 첫번째 입력된 정보가 MonoGate의 기본 값으로 입력됩니다.")]
    List<ExitInfo> _exitInfos;

    void OnValidate()
    {
        if (!_monoGate)
        {
            _monoGate = GetComponent<MonoGate>();
        }

        // With no entries, the MonoGate keeps its own settings.
        if (_exitInfos == null || _exitInfos.Count == 0) return;

        var firstInfo = _exitInfos.First();
        
        // Compared by scene name, so the reference is replaced only when the target scene differs.
        if (_monoGate.SceneReference.SceneName != firstInfo.SceneReference.SceneName)
        {
            _monoGate.SceneReference = firstInfo.SceneReference;
            Debug.LogWarning("[MultiExitGate] MonoGate 의 SceneReference가 변경되었습니다.", gameObject);
        }

        if (_monoGate.GameLevel != firstInfo.GameLevel)
        {
            _monoGate.GameLevel = firstInfo.GameLevel;
            Debug.LogWarning("[MultiExitGate] MonoGate 의 GameLevel가 변경되었습니다.", gameObject);
        }

        // Keys are refreshed on every validation so they track edited scene references.
        foreach (var exitInfo in _exitInfos)
        {
            exitInfo.SetKeyValueBySceneName();
        }
    }

    public void SetMonoGateConnectedSceneByKey(string key)
    {
        // Keys are scene names: key "Cave" selects the entry whose scene is Cave, and the first
        // match wins.
        var exitInfo = _exitInfos.Find(x => x.Key == key);

        _monoGate.SceneReference = exitInfo.SceneReference;
        _monoGate.GameLevel = exitInfo.GameLevel;
    }
}
}
