/*
 * Knock-away action that only runs when driven by SetVector. SetVector stops the owner's current
 * move, sends it along the given vector and rolls a random spin. While active it suppresses other
 * actions, and the owner is deleted when execution completes.
 */
using UnityEngine;
using Tangent.Game;

class Blow : IGOAction
{
	Vector3 m_rotAngle;
	float m_rotSpeed;

	Vector3 m_gravity;
	Vector3 m_speed;

	public Blow()
	{
	}

	protected override bool CheckExecutionTrigger()
	{
		return false;
	}

	public override bool IsSuppressingOthers()
	{
		return IsActiveNow();
	}

	public void SetVector( Vector3 t )
	{
		GetOwner().StopMove();

		Vector3 n, r, f, d, l, u;

		// Convert builds a local frame at the owner's position; r and f rotate the push into that
		// frame, and gravity points against f at twice its length.
		DynamicPlatform.Instance.Convert( GetOwner().GetPosition() , out n, out r, out f, out d, out l, out u );

		m_speed =  Quaternion.LookRotation( r, f ) * t;
		m_gravity = -f * 2;

		m_rotAngle = Random.insideUnitSphere;
		m_rotSpeed = Random.Range( 500f, 2000f );

		GetOwner().SetMovingVector( t );
	}

	protected override void OnExecution()
	{
	}

	protected override void OnExecutionCompletion( bool canceled )
	{
		GetOwner().DeleteMe();
	}
}
