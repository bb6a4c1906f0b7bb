/*
 * PBParameter builds a PBSkill with range 10, start execute time 2, and the given value and active
 * time. Starting the skill enables radial blur and spawns three guards per item grade in a
 * three-lane formation around the runner. After the first execution the skill enters
 * ActiveSkillEnd, where each object within 30 units ahead gets its own new guard, reusing
 * formation offsets in turn. EndSkill sends the formation guards running ahead. In the EndSkill
 * state, updates remove or blow up guards, and once none are alive FinishSkill empties the list
 * and turns the blur off.
 */
using UnityEngine;
using System.Collections.Generic;
using Tangent.Game;

public partial class TomRunnerController
{
	public class PBParameter : Parameter
	{
		public override Skill GetSkill( float value, float time )
		{
			Skill t_skill = new PBSkill();
			t_skill.SetStartExecuteTime(2);
			t_skill.SetEndExecuteTime(-1);
			t_skill.SetRange(10);
			t_skill.SetMainValue(value);
			t_skill.SetExecutionActiveSkillTime(time);

			return t_skill;
		}

		class PBSkill : Skill
		{
			List<ATRushNCrusher> m_guards = new List<ATRushNCrusher>();
			/// <summary>
			/// Objects already given a guard, so each object draws at most one guard per skill run.
			/// </summary>
			List<TomInGameObject> m_engagedTarget = new List<TomInGameObject>();

			/// <summary>
			/// Round-robin index into m_guards, used to borrow formation offsets.
			/// </summary>
			int createIndex = 0;

			int bananaguardbasecount = 3;

			public PBSkill()
			{
			}

			protected override bool CheckExecutionTrigger()
			{
				return false;
			}

			public override void StartSkill()
			{
				base.StartSkill();

				ATEffectAnimator.RadialBlur(true);

				m_engagedTarget.Clear();

				ItemInfo item = ItemTableMgr.instance.GetItemData( OwnerCharacter.GetID() );

				int t_baseguardcount = bananaguardbasecount * item.Grade;
				for ( int i = 0; i < t_baseguardcount; i++ )
				{
					// Integer division places guards in rows of three, with z offsets of 3, 5 and
					// 7.5 for rows one to three; i % 3 - 1 gives lanes -1, 0 and 1.
					float margingap = (i / 3) + 1;
					var guard = NewGuard( new Vector3( DynamicPlatform.widthPerLine * ( i % 3 - 1 ), 0, margingap == 1 ? 3 * margingap : 2.5f * margingap ) );
					guard.SetTarget( GetOwner() );
					m_guards.Add( guard );
				}
			}

			public override void EndSkill()
			{
				base.EndSkill();		

				OwnerCharacter.StopRunning();

				for ( int i = 0; i < m_guards.Count; i++ )
				{
					if ( !m_guards[i].IsDead() )
					{
						// Surviving formation guards run 50 units ahead at speed 30.
						var targetPosition = m_guards[i].GetPosition() + Vector3.forward * 50;
						m_guards[i].PlayAnimation( ATAnimation.Move );
						m_guards[i].Move( targetPosition, 30 );
					}
				}
			}

			public override void FinishSkill()
			{
				base.FinishSkill();		
				var numGuard = m_guards.Count;
				
				for ( int i = 0; i < numGuard; i++ )
				{
					m_guards.RemoveAt( 0 );
				}
				m_guards.Clear();

				ATEffectAnimator.RadialBlur(false);
			}

			protected override void OnExecution()
			{
				if ( skillState != SkillState.ActiveSkill ) return;
				base.OnExecution();

				OwnerCharacter.StartNormalRunning();

				skillState = SkillState.ActiveSkillEnd;
			}

			protected override void OnExecutionCompletion( bool canceled )
			{
			}

			protected override void OnUpdate()
			{
				base.OnUpdate();

				if ( skillState == SkillState.ActiveSkillEnd )
				{
					var currentOwnerPositon = GetOwner().GetPosition();

					List<TomInGameObject> t_objects = TomInGameObject.GetListSortedByZ();
					for ( int i = 0; i < t_objects.Count; i++ )
					{
						TomInGameObject t_obj = t_objects[i];
						var objectPosition = t_obj.GetPosition();
						// An object qualifies only if it is not yet engaged and lies strictly
						// between the runner's z and 30 units beyond it.
						if ( m_engagedTarget.IndexOf( t_obj ) < 0 && ( objectPosition.z < currentOwnerPositon.z + 30 ) && ( objectPosition.z > currentOwnerPositon.z ) )
						{
							if( m_guards.Count > 0 )
                            {
								m_engagedTarget.Add( t_obj );
								// The engaging guard is created outside m_guards and only copies a
								// formation offset.
								var guard = NewGuard( m_guards[createIndex].GetOffset() );
								guard.SetEngaged( t_obj );

								// Wraps around the formation; with 6 guards, the index goes 0 to 5
								// and then back to 0.
								createIndex = ( createIndex + 1 ) % m_guards.Count;
                            }
						}
					}
				}

				else if ( skillState == SkillState.EndSkill )
				{
					var numGuardAlive = m_guards.Count;
					for ( int i = 0; i < m_guards.Count; i++ )
					{
						// A guard whose position plus offset has reached its target z, after
						// rounding down, is killed and deleted; any other guard gets a blow-up.
						if ( GetRoundDownValue( m_guards[i].GetPosition().z + m_guards[i].GetOffset().z ) >= GetRoundDownValue( m_guards[i].GetTargetPosition().z ) && !m_guards[i].IsDead() )
						{
							m_guards[i].SetHP( 0 );
							m_guards[i].DeleteMe();
						}
						else
						{
							/* Blow effect Action */							
							m_guards[i].BlowUp();
						}
						if ( m_guards[i].IsDead() )
						{
							numGuardAlive--;
						}
					}

					// FinishSkill runs only once every guard in the list is dead.
					if ( numGuardAlive == 0 )
					{
						FinishSkill();
					}
				}
			}

			float GetRoundDownValue( float v )
			{
				// Scales by 10 and truncates, then divides int by int; for example, 12.37 becomes
				// 123 and then 12.
				int ret = (int) ( v * 10 );

				return ret / 10;
			}

			ATRushNCrusher NewGuard( Vector3 offset )
			{
				var newguard = ((ATBattleManager)BattleManager.Instance).CreateAlly( "BananaGuardForPB", 1 );

				// The guard is placed offset.z ahead of the runner, at x = offset.x, on the
				// ground.
				var pos = GetOwner().GetPosition() + Vector3.forward * offset.z ;
				pos.x = offset.x;
				pos.y = 0;
				newguard.SetPosition( pos, Vector3.forward, Vector3.up );

				ATRushNCrusher ret = newguard as ATRushNCrusher;
				// Guards are invulnerable with 1 HP, and keep their offset so later guards can
				// reuse it.
				ret.SetVulnerable( false );
				ret.SetOffset( offset );
				ret.SetHP(1);

				return ret;
			}
		}
	}
}
