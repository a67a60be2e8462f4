/*
 * Contract for prop components that respond to save and load and expose their GameObject.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public interface IPropSaveEventHandler
    {
        void OnSave();
        void OnLoad();
        GameObject gameObject { get; }
    }
}
