using UnityEngine;

/// <summary>
/// Hierarchy helpers.
/// </summary>
public static class Radical
{
	/// <summary>
	/// The first descendant of that name, depth first, inactive ones included; null if none.
	/// </summary>
	public static Transform FindChildIncludingDeactivated(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
				return child;
			Transform found = FindChildIncludingDeactivated(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Puts the child under the parent, keeping its local position, rotation and scale.
	/// </summary>
	public static void SetParent(Transform child, GameObject parent)
	{
		child.SetParent(parent != null ? parent.transform : null, false);
	}

	public static void SetParent(GameObject child, GameObject parent)
	{
		SetParent(child.transform, parent);
	}
}
