/*
 * JakeParameter builds a JakeSkill with range 5, a 0.1 s repeat gap, and the given value and
 * active time. Starting the skill swaps the runner to a big model, sets its speed, makes it
 * invulnerable and switches the camera to top-down. Each update applies normal damage and blows up
 * platform objects around the runner. The first execution moves the skill to ActiveSkillEnd, after
 * which each repeat spawns an enemy ahead. FinishSkill restores the camera and flings surviving
 * enemies away, and completion restores the original model.
 */
using UnityEngine;
using System.Collections.Generic;
using Tangent.Game;

public partial class TomRunnerController
{
	public class JakeParameter : Parameter
	{
		public override Skill GetSkill( float value, float time )
		{
			Skill t_skill = new JakeSkill();
			t_skill.SetStartExecuteTime(0);
			t_skill.SetEndExecuteTime(0);
			t_skill.SetRange(5);
			t_skill.SetMainValue(value);
			t_skill.SetExecutionActiveSkillTime(time);
			t_skill.SetRepeatingTimeGap(0.1f);

			return t_skill;
		}

		class JakeSkill : Skill
		{
			/// <summary>
			/// Enemies spawn in runs of this many per lane.
			/// </summary>
			private const int count = 5;

			List<ATMob> listMonster = new List<ATMob>();
			int createdcount;

			/// <summary>
			/// The integer Range excludes its max, so this initial value is -1 or 0.
			/// </summary>
			int createPosx = Random.Range(-1, 1);
			Vector3 firstCreatePos = Vector3.zero;

			string m_originalModel;

			public JakeSkill()
			{
			}

			protected override bool CheckExecutionTrigger()
			{
				return false;
			}

			public override void StartSkill()
			{
				base.StartSkill();

				createdcount = 0;

				m_originalModel = OwnerCharacter.GetModelName();
				OwnerCharacter.InitModel( "jake_big" );
				OwnerCharacter.SetSpeed(10, 1);
				OwnerCharacter.SetVulnerable( false );

				TomInGameCamera.Instance.SetView( TomInGameCamera.VIEW.TOPDOWN, 0.5f );
			}

			public override void EndSkill()
			{
				base.EndSkill();
			}

			public override void FinishSkill()
			{
				base.FinishSkill();

				TomInGameCamera.Instance.SetDefaultView( 0.5f );

				for ( var i = 0; i < listMonster.Count; i++ )
				{
					if ( !listMonster[i].IsDead() )
					{
						Vector3 vel = new Vector3(
							DynamicPlatform.widthPerLine * Random.Range( -1.0f, 1.0f ),
							Random.Range( 1.0f, 3.0f ),
							Random.Range( 8.0f, 20.0f ) ) * 5.0f;
						// Direction comes from the enemy's normalized position with y replaced by
						// 0.3–0.6, scaled by 30–40; each enemy is deleted 2 s after the blow.
						vel = Vector3.Normalize( listMonster[i].GetPosition() );
						vel.y = Random.Range( 0.3f, 0.6f );
						vel *= Random.Range( 30.0f, 40.0f );
						listMonster[i].RandomBlow( vel );
						listMonster[i].Delete( 2.0f );
					}
				}
			}

			protected override void OnExecution()
			{
				// Only the first execution in ActiveSkill does any work; switching to
				// ActiveSkillEnd makes later calls return early and lets OnRepeat spawn enemies.
				if ( skillState != SkillState.ActiveSkill ) return;
				base.OnExecution();

				OwnerCharacter.StartNormalRunning();
				skillState = SkillState.ActiveSkillEnd;
			}

			protected override void OnExecutionCompletion( bool canceled )
			{
				OwnerCharacter.InitModel( m_originalModel );
				EndSkill();
			}

			protected override void OnUpdate()
			{
				base.OnUpdate();

				ApplyNormalDamage();

				var t_Owner = GetOwner();
				var blastForce = 3.0f;

				DynamicPlatform.Instance.Blowup( t_Owner.transform.position, blastForce, 1000.0f );
			}

			protected override void OnRepeat()
			{
				if ( skillState == SkillState.ActiveSkillEnd )
				{
					CreateBananaGuard();
				}
			}

			void CreateBananaGuard()
			{
				// A lane is rolled at the start of every run of five spawns, and Range(-1, 2)
				// yields -1, 0 or 1.
				if( createdcount % count == 0 )
				{
					createPosx = Random.Range( -1, 2 );
				
				
					if( createPosx > 1 )
                    {
						createPosx = 1;
                    }				
				}


				var t_enemy = ((ATBattleManager)BattleManager.Instance).CreateEnemy( "BananaGuardForJake" ,1);
				listMonster.Add(t_enemy as ATMob);

				if ( t_enemy != null )
				{
					if ( createdcount == 0 )
					{
						// Spawns are anchored to where the runner was at the first spawn, not
						// where it is now.
						firstCreatePos = GetOwner().GetPosition();
					}
					createdcount++;

					t_enemy.InitHP( 1 );

					// The count is incremented first, so spawns land at +40, +50 and so on; the
					// fifth is at +80 and the sixth, at +90, is in a new lane.
					var pos = firstCreatePos + Vector3.forward * (createdcount * 10 + 30 );
					// Lane index times lane width gives the x position.
					pos.x = DynamicPlatform.widthPerLine * createPosx;
					pos.y = 0;

					t_enemy.SetPosition( pos, Vector3.forward, Vector3.up );
					// Enemies are sent along -z with a vector of magnitude 20, toward the runner.
					t_enemy.SetMovingVector( Vector3.back * 20 );
					t_enemy.PlayAnimation( ATAnimation.Run );
				}
			}
		}
	}
}
