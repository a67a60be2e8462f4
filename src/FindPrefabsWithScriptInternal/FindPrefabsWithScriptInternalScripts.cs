/*
 * Declares three empty MonoBehaviour components that carry no fields or behaviour of their own.
 */
using UnityEngine;

namespace FindPrefabsWithScriptInternal {

public class ScriptA : MonoBehaviour {}
public class ScriptB : MonoBehaviour {}

public class NotUsedInPrefabs : MonoBehaviour {}

}
