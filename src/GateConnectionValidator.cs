/*
 * Looks up a named object in a given scene through Utility.FindGameObjectInScene, logs whether the
 * gate link was found, and hands the result back to the caller.
 */
using TalviNex.Utility;
using UnityEngine;

public static class GateConnectionValidator
{
    static bool FindExitGameObjectFromConnectedScene(string gameObjectName, string sceneName)
    {
        var isConnected = Utility.FindGameObjectInScene(gameObjectName, sceneName) != null;
        PrintValidationResult(isConnected, gameObjectName);
        // Returns true when the lookup came back null, so the missing case is reported as true.
        return isConnected == false;
    }

    static void PrintValidationResult(bool isConnected, string gameObjectName)
    {
        if (isConnected)
        {
            Debug.Log("[Gate] " + gameObjectName + "를 찾았습니다. 게이트가 연결되었습니다.");
            return;
        }

        Debug.LogWarning("[Gate] " + gameObjectName + "을 찾을 수 없습니다. 게이트가 연결되지 않았습니다.");
    }
}
