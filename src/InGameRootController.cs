using UnityEngine;

/// <summary>
/// Sits on the in-game root object, which holds the run's scene; the run shows or hides it whole.
/// </summary>
public class InGameRootController : MonoBehaviour
{
	static InGameRootController s_instance;

	void Awake()
	{
		s_instance = this;
	}

	public static void SetActiveRoot(bool active)
	{
		if (s_instance != null)
			s_instance.gameObject.SetActive(active);
	}
}
