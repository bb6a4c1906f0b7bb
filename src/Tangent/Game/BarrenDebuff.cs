using System.Collections.Generic;

namespace Tangent.Game
{
	/// <summary>
	/// A weather debuff over stretches of the track: it executes while the main character runs
	/// within one of its stretches.
	/// </summary>
	public class BarrenDebuff : Action
	{
		class Barren
		{
			public float start;
			public float end;
		}

		List<Barren> m_barrens = new List<Barren>();
		Barren m_current;

		public void AddBarrenDist(int graphicId, float start, float end)
		{
			m_barrens.Add(new Barren { start = start, end = end });
		}

		/// <summary>
		/// Drops the stretch that the character is in, ending the debuff there.
		/// </summary>
		public void RemoveCurBarren()
		{
			if (m_current != null)
				m_barrens.Remove(m_current);
			Cancel();
		}

		public void Clear()
		{
			m_barrens.Clear();
			Cancel();
		}

		float RunnerZ()
		{
			var manager = InGameManager.Instance as TomInGameManager;
			var runner = manager == null ? null : manager.GetMainCharacter();
			return runner == null ? float.NaN : runner.GetPosition().z;
		}

		protected override bool CheckExecutionTrigger()
		{
			float z = RunnerZ();
			m_current = m_barrens.Find(b => z >= b.start && z <= b.end);
			return m_current != null;
		}

		protected override bool CheckExecutionCompletionCondition()
		{
			float z = RunnerZ();
			return m_current == null || !(z >= m_current.start && z <= m_current.end);
		}

		protected override void OnExecutionCompletion(bool canceled)
		{
			m_current = null;
		}
	}
}
