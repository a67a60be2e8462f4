/*
 * Saves PositionLerpExecuter's SelectedScheduleIndex list under this object's unique ID plus
 * "_SelectedSchedule" and restores it at Start. The inspector buttons run the same save and load
 * by hand.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

[RequireComponent(typeof(UniqueIDReference))]
public class SelectedScheduleSaver : MonoBehaviour, ISaveSession
{
    public PositionLerpExecuter PositionLerpExecuter;
    private string _uniqueID;

    private void Start()
    {
        if (PositionLerpExecuter == null)
        {
            // Falls back to an executer on the same object when none is assigned in the inspector.
            PositionLerpExecuter = gameObject.GetComponent<PositionLerpExecuter>();
        }

        Load();
    }

    [Button("데이터 저장하기")]
    public void Save()
    {
        SaveFunction.Save(UniqueIDManager.GetUniqueID(transform) + "_SelectedSchedule", PositionLerpExecuter.SelectedScheduleIndex);
    }

    [Button("데이터 불러오기")]
    public void Load()
    {
        SaveFunction.Load(UniqueIDManager.GetUniqueID(transform) + "_SelectedSchedule", out List<int> data);
        // With no saved entry the loaded list is null, and the executer's current indices are left
        // as they are.
        if (data != null)
        {
            PositionLerpExecuter.SelectedScheduleIndex = data;
        }
    }
}
