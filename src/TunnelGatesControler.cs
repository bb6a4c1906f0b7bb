using UnityEngine;

/// <summary>
/// The gates of a tunnel platform. They have no state of their own to set up when the platform is
/// laid.
/// </summary>
public class TunnelGatesControler : MonoBehaviour
{
	public void Init(Vector3 pos)
	{
	}
}
