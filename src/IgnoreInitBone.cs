using UnityEngine;

/// <summary>
/// Marks a platform's bone that the platform does not lay along its curve.
/// </summary>
public class IgnoreInitBone : MonoBehaviour
{
}
