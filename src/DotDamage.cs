/*
 * Damage-over-time skill on the runner. StartDotDamage tints the character magenta and deals the
 * first hit, and each repeat deals the main value as damage. The skill cancels once the character
 * is invincible or dead, and completion restores the white tint.
 */
using UnityEngine;
using Tangent.Game;

class DotDamage : Skill
{
	public DotDamage()
	{
	}

	protected override void OnRepeat()
	{
		var character = GetOwner() as TomRunnerController;
		if ( character.isInvincible || character.IsDead() )
		{
			Cancel();
		}
		else
		{
			DoDamage( character, GetMainValue());
		}
	}

	public void StartDotDamage()
	{
		var character = GetOwner() as TomRunnerController;
		if ( character.isInvincible || character.IsDead() )
		{
			Cancel();
		}
		else
		{
			// Magenta marks an active DoT, so starting again while tinted neither retints the
			// character nor adds an extra hit.
			if ( character.GetColor() != Color.magenta )
			{
				character.SetColor( Color.magenta, -1 );
				OnRepeat();
			}
		}
	}

	protected override void OnExecution()
	{
		base.OnExecution();
	}

	protected override void OnExecutionCompletion( bool canceled )
	{
		var character = GetOwner() as TomRunnerController;
		if (character)
		{
			character.SetColor( Color.white, 0 );
		}
	}
}
