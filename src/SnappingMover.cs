/*
 * Drives a float toward a target over a time set from a speed. On every update, it records the
 * nearest multiple of `DynamicPlatform.widthPerLine` as the snap target once the value is within
 * 0.1 of it.
 */
using UnityEngine;
using Tangent.Game;

class SnappingMover : FloatInterpolator
{
    float snappingTarget;

    public float GetSnappingValue()
    {
        return snappingTarget;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        var v = Get();
        // Rounds to the nearest line position; with a width of 2, the value 3.95 rounds to 4, is
        // 0.05 away and becomes the target.
        var snappingV = (Mathf.Round(v / DynamicPlatform.widthPerLine)*DynamicPlatform.widthPerLine);

        if (Mathf.Abs(snappingV - v) < 0.1f)
            snappingTarget = snappingV;
    }

    public bool IsTransitioning()
    {
        return IsActiveNow();
    }

    public void Move(float v, float speed)
    {
        m_targetValue = v;
        m_startValue = GetMainValue();
    
        var dist = Mathf.Abs(m_targetValue - m_startValue);
        // Duration is distance over speed; moving from 0 to 6 at speed 12 takes 0.5 seconds.
        SetExecutionTime(dist / speed);
        Execute();
    }
}
