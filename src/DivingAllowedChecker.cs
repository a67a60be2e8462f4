/*
 * Passes a dive-allowed flag to the Swimmer on a collider's object; the Swimmer then shows or
 * hides its dive key guide to match.
 */
using UnityEngine;

public class DivingAllowedChecker : MonoBehaviour
{
    private TalviNex.Swimmer _swimmer;

    public void SetDivingAllowed(Collider2D collider2D)
    {
        SetDivingAllowedValue(collider2D, true);
    }

    public void SetDivingDisallowed(Collider2D collider2D)
    {
        SetDivingAllowedValue(collider2D, false);
    }

    private void SetDivingAllowedValue(Collider2D collider2D, bool value)
    {
        // The Swimmer is found on the first collider passed and cached, so later calls reuse it
        // even when they pass a different collider.
        if (_swimmer == null)
        {
            _swimmer = collider2D.GetComponent<TalviNex.Swimmer>();
        }

        // 스위머에게 잠수 허용/불가능 상태 설정 요청
        if (_swimmer != null)
        {
            _swimmer.AllowDive = value;
        }
    }
}
