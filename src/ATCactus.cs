/*
 * Cactus object that adds CactusAI on top of the base actions and plays "Move" on every
 * initialization.
 */
using UnityEngine;

public class ATCactus : TomInGameObject
{
	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		AddToActionPool(new CactusAI());
	}

    protected override void OnInitialization()
    {
        base.OnInitialization();
        PlayAnimation("Move");
    }
}
