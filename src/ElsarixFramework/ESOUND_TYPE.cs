namespace ElsarixFramework
{
	/// <summary>
	/// The channels sounds play on.
	/// </summary>
	public enum ESOUND_TYPE
	{
		UI,
	}
}
