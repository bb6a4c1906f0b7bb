/*
 * Models a straight segment from `controls[0]` to `controls[1]`. The tangent is constant, and the
 * up vector is interpolated between the two normals. `SetStartTangent` keeps the segment's length
 * but points it along the given world direction.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformNodeLine : PlatformNode
{

    public override void SetStartTangent(Vector3 worldForward, Vector3 worldUp)
    {
        var l = Vector3.Distance(controls[0], controls[1]);
        // Keeps the current length but points the segment along `worldForward`, which is converted
        // into local space.
        controls[1] = controls[0] + transform.InverseTransformVector(worldForward.normalized * l);
		normals[0] = transform.InverseTransformVector(worldUp);
    }

    protected override Vector3 CalculatePosition(float t)
    {
        return Vector3.Lerp(controls[0], controls[1], t);
    }

    protected override void GetPositionAndTangent(float t, out Vector3 pos, out Vector3 tangent, out Vector3 up, out Vector3 gravity)
    {
        pos = CalculatePosition(t);
        tangent = CalculateTangent(t);
        // `gravity` takes the interpolated normal before `OrthoNormalize` runs, so it is not
        // adjusted to be perpendicular to the tangent.
        gravity = up = CalculateNormal(t);

        //probably no effect when only normalized
        Vector3.OrthoNormalize(ref tangent, ref up);
    }

	protected Vector3 CalculateTangent(float t)
	{
        // The unnormalized chord, the same for every t; the caller normalizes it.
        return controls[1] - controls[0];
	}

    protected Vector3 CalculateNormal(float t)
    {
        return Vector3.Slerp(normals[0], normals[1], t);
    }

    public override float GetLength()
    {
        return Vector3.Distance(controls[1], controls[0]);
    }
}
