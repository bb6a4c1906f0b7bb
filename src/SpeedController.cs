/*
 * Eases an owner's speed value each update, either toward a fixed target set by `Stop`,
 * `RunBackward` or `SetTargetSpeed`, or toward the runner's speed at its current z after
 * `Restore`. `OnInit` clears the target and starts the action at once so `OnUpdate` keeps running.
 */
using UnityEngine;
using Tangent.Game;

class SpeedController : IGOAction
{
    bool m_normalSpeed;
    float m_targetSpeed;
    float m_acc = 100f;

    protected override void OnInit()
    {
        m_normalSpeed = false;
        m_targetSpeed = 0f;

        Execute();
    }

    protected override void OnExecution()
    {
    }

    /// <summary>
    /// Asks the owning runner for its speed at its current z, so the owner must be a
    /// `TomRunnerController`.
    /// </summary>
    float GetDefaultSpeed()
    {
        var owner = (TomRunnerController)GetOwner();
        var p = owner.GetPosition().z;
        return owner.GetSpeedAt(p);
    }

    public void Stop()
    {
        SetTargetSpeed(0f);
    }

    public bool IsStopped()
    {
        // Reports the requested state, not the current value, which may still be slowing down.
        return !m_normalSpeed && m_targetSpeed == 0f;
    }

    public void Restore()
    {
        // Leaves `m_targetSpeed` unchanged; it is used again only after a later `SetTargetSpeed`.
        m_normalSpeed = true;
    }

    public void RunBackward()
    {
        SetTargetSpeed(-10f);
    }

    public void SetTargetSpeed(float s)
    {
        m_normalSpeed = false;
        m_targetSpeed = s;
    }

    protected override void OnUpdate()
    {
        var speed = GetMainValue();
        if(!m_normalSpeed)
        {
            // The Lerp factor is `deltaTime` × 100, which Lerp clamps to 1 at any frame time of
            // 0.01 s or more. At 60 fps the factor is about 1.67, so the speed reaches its target
            // within a single frame.
            speed = Mathf.Lerp(speed, m_targetSpeed, TimeManager.deltaTime * m_acc);
            SetMainValue(speed);
        }
        else
        {
            speed = Mathf.Lerp(speed, GetDefaultSpeed(), TimeManager.deltaTime * m_acc);
            SetMainValue(speed);
        }
    }
}
