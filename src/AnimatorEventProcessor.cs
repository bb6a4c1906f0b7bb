/*
 * Receives calls that pick a sprite-sheet cell on a renderer's material, spawn pooled effects on a
 * target, move the camera to a child dummy transform and back, and detach the main unit's weapon
 * after a delay.
 */
using UnityEngine;

public class AnimatorEventProcessor : MonoBehaviour
{
	public Renderer m_renderer;

	public Transform m_attachTarget;

	public int m_rows = 4;

	public int m_columns = 2;

	private Vector2 offset = default(Vector2);

	private Vector2 scale = default(Vector2);

	private void Awake()
	{
		// Each cell covers one column and one row of the texture. Set depends on this scale, so
		// Awake must run first.
		scale.x = 1f / m_columns;
		scale.y = 1f / m_rows;
	}

	public void Set(int index)
	{
		// Cells are numbered row by row: with 2 columns, index 5 gives column 1 and row 2, so the
		// offset is (0.5, 0.5).
		int column = index % m_columns;
		int row = index / m_columns;
		offset.x = (float)column / (float)m_columns;
		offset.y = (float)row / (float)m_rows;
		m_renderer.material.SetTextureScale("_MainTex", scale);
		m_renderer.material.SetTextureOffset("_MainTex", offset);
	}

	public void Attach(string name)
	{
		GameObject effect = Tangent.Game.Pool.Instantiate(name);
		float lifetime = 0f;
		ParticleSystem[] particles = effect.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particle in particles)
		{
			lifetime = Mathf.Max(lifetime, particle.duration);
		}
		// The despawn time is the longest particle duration, held between 1 and 5 seconds. With no
		// particle systems it is 1.
		lifetime = Mathf.Clamp(lifetime, 1f, 5f);
		Tangent.Game.Pool.Despawn(effect, lifetime);
		effect.transform.parent = (m_attachTarget == null) ? transform : m_attachTarget;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localRotation = Quaternion.identity;
	}

	public void ANIM_SetCamera()
	{
		TomInGameCamera.Instance.SetCameraTransformOverride(Radical.FindChildIncludingDeactivated(transform, "Dummy_cam"), true, 1f, false);
	}

	public void ANIM_UnsetCamera()
	{
		TomInGameCamera.Instance.RestoreCameraTransformOverride(0.5f);
	}

	public void DetachWeaponInvoke()
	{
		Invoke("DetachWeapon", 0.6f);
	}

	private void DetachWeapon()
	{
		((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMain().DetachWeapon();
	}
}
