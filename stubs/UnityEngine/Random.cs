// Stands in for the Unity engine: the random number source.
namespace UnityEngine
{
	/// <summary>
	/// Random numbers. Range over ints excludes max; over floats includes it.
	/// </summary>
	public static class Random
	{
		static System.Random s_random = new System.Random();

		public static void InitState(int seed)
		{
			s_random = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			return min < max ? s_random.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)s_random.NextDouble();
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do
					v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
