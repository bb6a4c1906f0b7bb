using UnityEngine;

/// <summary>
/// Added at login for admin accounts (UserCode 3 and above). isValid is the hidden switch that the
/// option popup turns on.
/// </summary>
public class AdminHelper : MonoBehaviour
{
	public static bool isValid = false;
}
