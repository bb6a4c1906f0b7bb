using UnityEngine;
using Tangent.Game;

public partial class TomRunnerController
{
	public class FinnParameter : Parameter
	{
		public override Skill GetSkill( float value, float time )
		{
			Skill t_skill = new FinnSkill();
			t_skill.SetStartExecuteTime(0);
			t_skill.SetEndExecuteTime(0);
			t_skill.SetRange(5);
			t_skill.SetMainValue(value);
			t_skill.SetExecutionActiveSkillTime(time);

			return t_skill;
		}

		/// <summary>
		/// The ranger power: the owner takes its weapon and leaps on a spring jump that lays the big
		/// coin pattern; score items ignore their item-yield buff while it lasts.
		/// </summary>
		class FinnSkill : Skill
		{
			public override void StartSkill()
			{
				base.StartSkill();

				OwnerCharacter.rangerPowermeter = true;
				OwnerCharacter.requireBigDispensePattern = true;
				OwnerCharacter.AttachWeapon( true );
				OwnerCharacter.PlayAnimation( "finn_ranger_skill01", 0.2f );
			}

			protected override void OnExecution()
			{
				if ( skillState != SkillState.ActiveSkill ) return;
				base.OnExecution();

				OwnerCharacter.Pogo();
				skillState = SkillState.ActiveSkillEnd;
			}

			public override void EndSkill()
			{
				base.EndSkill();

				OwnerCharacter.rangerPowermeter = false;
				OwnerCharacter.DetachWeapon();
			}
		}
	}
}
