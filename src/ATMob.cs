using UnityEngine;
using Tangent.Game;

/// <summary>
/// A creature of the battle: it moves by its locomotion, flashes when it is hit, and can be blown
/// off the track. The battle shows its HP.
/// </summary>
public class ATMob : ATCharacter
{
	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		AddToActionPool(new Blow());
	}

	protected override void OnGetHit(Action cause)
	{
		SetColor(Color.red, 0.1f);
	}

	/// <summary>
	/// Throws the mob along the vector until it is deleted; its other actions stop meanwhile.
	/// </summary>
	public void RandomBlow(Vector3 vel)
	{
		var blow = GetAction<Blow>();
		blow.SetExecutionTimeAsUnlimited();
		blow.SetVector(vel);
		blow.Execute();
	}
}
