// Stands in for the Unity engine: attributes the game puts on its classes and fields.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A private field that Instantiate copies like a public one.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
