/*
 * Each frame reads the Animator's Look X and Look Y floats and turns this object about the Z axis
 * to point along that direction.
 */
using UnityEngine;

public class TransformRotatorByAnimator : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    private int _lookX;
    private int _lookY;

    private void Awake()
    {
        if(_animator == null)
        {
            Debug.LogError($"Animator가 없음");
        }

        // Hashing once here avoids a string lookup on every frame.
        _lookX = Animator.StringToHash("Look X");
        _lookY = Animator.StringToHash("Look Y");
    }

    private void Update()
    {
        Vector2 lookValue = new Vector2(_animator.GetFloat(_lookX), _animator.GetFloat(_lookY));

        // Atan2 measures from +X, so (0,1) gives 90 degrees and (-1,0) gives 180.
        float lookAngle = Mathf.Atan2(lookValue.y, lookValue.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(lookAngle, Vector3.forward);
    }
}
