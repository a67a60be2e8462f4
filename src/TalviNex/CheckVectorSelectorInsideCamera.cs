/*
 * Searches a vector selector for a point for which the main camera's Intersects test reports
 * false, then ends at once. Whether such a point was found goes into Result, and the point goes
 * into SelectedPoint. An array selector is tried member by member in its shuffled order and the
 * first hit wins; any other selector is tested directly.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Creature;
using TalviNex.Utility.Selector;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/Utility")]
    [Description("VectorSelector가 카메라 안쪽에 있는지 체크합니다.")]
    public class CheckVectorSelectorInsideCamera : ActionTask
    {
        public BBParameter<VectorSelector> VectorSelector;
        public BBParameter<bool> Result;
        public BBParameter<Vector3> SelectedPoint;
        /// <summary>
        /// This field is static, so the camera fetched by the first initialised instance is shared
        /// by all instances; Unity's null check makes OnInit fetch it again once it is destroyed.
        /// </summary>
        private static Camera _mainCamera;
        protected override string info => $"'{VectorSelector.name}'이 카메라 안쪽에 있는지 판단합니다.";
        
        protected override string OnInit()
        {
            if (_mainCamera == null)
            {
                _mainCamera = CameraManager.Instance.MainCamera;
            }
            return base.OnInit();
        }


        protected override void OnExecute()
        {
            Vector3? insidePoint = CheckSelectorInsideCamera(VectorSelector.value);
            if (insidePoint != null)
            {
                Result.value = true;
                SelectedPoint.value = insidePoint.Value;
            }
            else
            {
                // SelectedPoint keeps its previous value when no point is found.
                Result.value = false;
            }
            EndAction();
        }

        private Vector3? CheckSelectorInsideCamera(VectorSelector selector)
        {
            if (selector is VectorArraySelector arraySelector)
            {
                foreach (VectorSelector shuffledSelector in arraySelector.ShuffledSelectors)
                {
                    Vector3? result = CheckSelectorInsideCameraInternal(shuffledSelector);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            else
            {
                return CheckSelectorInsideCameraInternal(selector);
            }
            return null;
        }

        private Vector3? CheckSelectorInsideCameraInternal(VectorSelector selector)
        {
            // Nested array selectors are not expanded, so an array inside an array yields no
            // point.
            if (selector is VectorArraySelector)
                return null;
            
            if (selector is RandomVectorInRadiusFromTransformSelector radiusSelector)
            {
                var transform = radiusSelector.transform;
                // Assigning to a Vector2 drops z, so the circle test uses only the transform's x
                // and y.
                Vector2 center = transform.position;
                if (!_mainCamera.Intersects(center, radiusSelector.Radius))
                {
                    // The point is drawn only after the test on the centre and Radius passes, and
                    // the drawn point is not tested again.
                    return radiusSelector.Select();
                }    
            }
            else
            {
                Vector3 newSelectedPosition = selector.Select();
                if (!_mainCamera.Intersects(newSelectedPosition))
                {
                    return newSelectedPosition;
                }
            }

            return null;
        }
    }
}
