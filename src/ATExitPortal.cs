using UnityEngine;

/// <summary>
/// The portal back to the normal track. It shows the look of the kingdom that the run goes back
/// over to: of its children named after a kingdom, only that one is shown.
/// </summary>
public class ATExitPortal : TomInGameObject
{
	/// <summary>
	/// It is of the exit portal's type, which its view does not carry.
	/// </summary>
	protected override void OnInitialization()
	{
		m_type = TYPE.ExitPortal;
		base.OnInitialization();
	}

	public void SetGoOverPortalType(PlatformBuilder.PLATFORM_ARRANGE_TYPE type)
	{
		foreach (Transform child in transform)
		{
			if (System.Enum.IsDefined(typeof(PlatformBuilder.PLATFORM_ARRANGE_TYPE), child.name))
			{
				child.gameObject.SetActive(child.name == type.ToString());
			}
		}
	}
}
