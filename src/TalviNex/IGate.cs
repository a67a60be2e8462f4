/*
 * Gate contract: destination scene name and passing an object through.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
public interface IGate
{
    string ConnectedSceneName { get; }

    void Pass(GameObject passingObject);
}
}
