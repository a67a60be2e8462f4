/*
 * Node action that picks a random point inside or on the edge of a circle or sphere of the given
 * radius around a center and saves it to the blackboard. The random offset is written first and
 * the center is added afterwards; TargetMode chooses whether the center is the agent, a Transform
 * or a fixed vector.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Name("Make Vector3 In Random Radius")]
    [Description("목표 위치에서 랜덤한 Radius 내부 또는 표면의 Vector3를 반환합니다.")]
    public class MakeVector3InRandomRadius : ActionTask
    {
        public enum PositionMode
        {
            Agent,
            Transform,
            Vector
        }

        public BBParameter<bool> UseAsVector2;
        public BBParameter<bool> OnSurface;
        public BBParameter<Vector3> SaveRandomVectorAs;

        public BBParameter<float> Radius;

        public PositionMode TargetMode;
        
        [ShowIf("TargetMode", (int)PositionMode.Transform)]
        public BBParameter<Transform> TargetTransform;
        
        [ShowIf("TargetMode", (int)PositionMode.Vector)]
        public BBParameter<Vector3> TargetVector;

        protected override string info => $"목표 위치에서 {Radius} 크기의 {((UseAsVector2.value) ? "원" : "구")} " + 
                                          $"{(OnSurface.value ? (UseAsVector2.value ? "테두리" :"표면") : "안")}에 " +
                                          $"랜덤한 좌표를 {SaveRandomVectorAs}에게 반환합니다.";

        protected override void OnExecute()
        {
            // In 2D mode the Vector2 offset becomes a Vector3 with z 0, so the point lies in the
            // XY plane around the center.
            if (UseAsVector2.value)
            {
                SaveRandomVectorAs.value = OnSurface.value 
                                               ? (Radius.value * RandomExtensions.GetPointOnUnitCircle()) 
                                               : Radius.value * UnityEngine.Random.insideUnitCircle;
            }
            else
            {
                SaveRandomVectorAs.value = OnSurface.value 
                                               ? Radius.value * UnityEngine.Random.onUnitSphere 
                                               : Radius.value * UnityEngine.Random.insideUnitSphere;
            }

            // An unset or null TargetTransform falls back to the agent's own Transform. Example:
            // Radius 2, OnSurface, 3D mode, centered on (1,0,0) gives a point exactly 2 units from
            // (1,0,0).
            SaveRandomVectorAs.value += TargetMode switch
            {
                PositionMode.Agent => agent.transform.position,
                PositionMode.Transform => (TargetTransform.isNoneOrNull ? agent.transform : TargetTransform.value).position,
                PositionMode.Vector => TargetVector.value,
                _ => throw new ArgumentOutOfRangeException()
            };
            
            EndAction(true);
        }
    }
}
