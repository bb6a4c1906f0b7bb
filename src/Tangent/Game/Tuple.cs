namespace Tangent.Game
{
	/// <summary>
	/// A pair compared by value, usable as a dictionary key.
	/// </summary>
	public class Tuple<T1, T2>
	{
		public T1 first;
		public T2 second;

		public Tuple(T1 a, T2 b)
		{
			first = a;
			second = b;
		}

		public override bool Equals(object obj)
		{
			var t = obj as Tuple<T1, T2>;
			return t != null && Equals(first, t.first) && Equals(second, t.second);
		}

		public override int GetHashCode()
		{
			return (first == null ? 0 : first.GetHashCode()) * 31 + (second == null ? 0 : second.GetHashCode());
		}
	}
}
