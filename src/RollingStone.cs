/*
 * Defines a rolling obstacle that gets a movement action and a shadow action once. Each time it is
 * initialized, it adds a rush-mode speed bonus to its base speed. Stone and ice types get a
 * matching smoke effect attached on first initialization. When a runner's collider enters its
 * trigger, it damages that runner and removes itself.
 */
using UnityEngine;

public class RollingStone : TomInGameObject
{
    protected override void SetupActionsOnce()
    {
        base.SetupActionsOnce();
        AddToActionPool(new BusAI());
        AddToActionPool(new ShadowCaster(1f));
    }

    ATBattleManager.MODE mode;
    float increaseSpeed;
    protected override void OnInitialization()
    {
        base.OnInitialization();
        mode = ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMode();
        // The bonus is computed once from the base speed at initialization and is 0 outside rush
        // mode. `GetSpeed` then adds it on every query.
        increaseSpeed = mode == ATBattleManager.MODE.RUSH ? ((ATRushModeWave)((ATBattleManager)Tangent.Game.BattleManager.Instance).GetModeWave(ATBattleManager.MODE.RUSH)).CalcIncreseObjSpeed(base.GetSpeed()) : 0f;
    }

    protected override void OnFirstInitialization()
    {
        base.OnFirstInitialization();

        switch (m_type)
        {
            case TYPE.RockBall:
            case TYPE.BigRockBall:
                AttachEffect("FX_ston_smoke", 0f, Vector3.zero);
                break;
            case TYPE.IceBall:
            case TYPE.BigIceBall:
                AttachEffect("FX_iceston_smoke", 0f, Vector3.zero);
                break;
        }
    }

    public override float GetSpeed()
    {
        return base.GetSpeed() + increaseSpeed;
    }

    void OnTriggerEnter(Collider other)
    {
        // Looks upward from the collider, so a collider anywhere in a runner's hierarchy counts;
        // other game objects are ignored.
        var owner = other.GetComponentInParent<Tangent.Game.InGameObject>();
        if(owner != null)
        {
            var runner = owner as TomRunnerController;
            if(runner != null)
            {
                runner.GetDamagedBy(this);
                DeleteMe();
            }
        }
    }
}
