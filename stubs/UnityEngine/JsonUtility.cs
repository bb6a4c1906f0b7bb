// Stands in for the Unity engine: JSON of an object's public fields.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	/// <summary>
	/// Reads and writes the public fields of plain classes (properties are left out, as in the
	/// engine).
	/// </summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
		};

		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
				if (!(info.Properties[i].AttributeProvider is FieldInfo))
					info.Properties.RemoveAt(i);
		}

		public static T FromJson<T>(string json)
		{
			return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, s_options);
		}
	}
}
