/*
 * Static helper that passes a message string straight to Debug.Log.
 */
using UnityEngine;

public class DebugPrinter : MonoBehaviour
{
    public static void PrintLog(string message)
    {
        Debug.Log(message);
    }
}
