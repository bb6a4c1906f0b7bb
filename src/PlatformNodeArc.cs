/*
 * Models a circular-arc segment whose two control points lie on a circle around `center`. Length,
 * position and tangent all come from that circle. `SetStartTangent` moves `center` so the arc
 * leaves its first control heading along local +z, keeping the radius and the swept angle.
 * `UpdateNormals` derives the up vector at each end from the direction away from `center`, with
 * the part pointing toward `coneCenter` removed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformNodeArc : PlatformNode
{
	public Vector3 center = new Vector3(-300f, -300f, 0);
	public Vector3 coneCenter = new Vector3(-600f, 0, 0);

    public override void SetStartTangent(Vector3 worldForward, Vector3 worldUp)
    {
        // The radius and swept angle are measured here, before `center` moves, so the reshaped arc
        // keeps both.
        var a = controls[0] - center;
        var b = controls[1] - center;

        var angle = Vector3.Angle(a, b);
        var radius = a.magnitude;

        Vector3 forward = Vector3.forward;
        // `OrthoNormalize` leaves `forward` as local +z and turns `a` into the unit radial
        // direction perpendicular to it. Placing `center` at `radius` along that direction makes
        // the tangent at `controls[0]` lie along z.
        Vector3.OrthoNormalize(ref forward, ref a);
        center = controls[0] - a * radius;

        // Sweeps the first control around the new center by the original angle to place the second
        // control.
        controls[1] = Quaternion.AngleAxis(angle, Vector3.Cross(a, forward)) * (controls[0] - center) + center;

        normals[0] = transform.InverseTransformVector(worldUp);

        // `UpdateNormals` recomputes both end normals from the geometry.
        UpdateNormals();
    }

    /// <summary>
    /// Arc length equals radius times angle in radians; for radius 300 and 90 degrees this is about
    /// 471.2.
    /// </summary>
    public override float GetLength()
    {
        var a = controls[0] - center;
        var b = controls[1] - center;

        var radius = a.magnitude;
        var angle = Vector3.Angle(a, b);

        return radius * angle * Mathf.Deg2Rad;
    }

    protected override Vector3 CalculatePosition(float t)
    {
        // Slerping the two radius vectors keeps the distance from `center` constant when both
        // radii are equal, so t = 0.5 lands halfway along the arc.
        return Vector3.Slerp(controls[0] - center, controls[1] - center, t) + center;
    }

    protected override void GetPositionAndTangent(float t, out Vector3 pos, out Vector3 tangent, out Vector3 up, out Vector3 gravity)
    {
        pos = CalculatePosition(t);

        var dir = pos - center;
        var col = (controls[1] - controls[0]);
        // Removing the radial part from the chord leaves the circle's tangent at `pos`, pointing
        // toward `controls[1]`.
        Vector3.OrthoNormalize(ref dir, ref col);

        tangent = col;
        up = Vector3.Slerp(normals[0], normals[1], t);
        // gravity is always the same as up for arcs
        // but we don't have to Slerp() because gravity is always up!
        gravity = up;
    }

    protected Vector3 CalculateTangent(float t)
    {
        var pos = CalculatePosition(t);
        var dir = pos - center;

        var col = (controls[1] - controls[0]);
        Vector3.OrthoNormalize(ref dir, ref col);

        return col;
    }

    protected void UpdateNormals()
    {
        for (int i = 0; i < 2; ++i)
        {
			// When the two centers coincide, no direction can be formed from them and the normals
			// fall back to +y.
			if (center != coneCenter)
			{
				var main = controls[i] - center;
				var sub = controls[i] - coneCenter;
				
				// `main` becomes the unit part of the radial direction perpendicular to the line
				// from `coneCenter`, flipped below so it never points downward.
				Vector3.OrthoNormalize(ref sub, ref main);
				if (main.y < 0)
					main = -main;
				
				normals[i] = main;
			}
			else
			{
				normals[i] = Vector3.up;
			}
		}
    }


}
