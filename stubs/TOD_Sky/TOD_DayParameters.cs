// Stands in for the TOD_Sky day-and-night sky component: the colours of its daytime sky.
using UnityEngine;

/// <summary>
/// The daytime colours of the sky, ambient light and clouds, each a gradient over the day.
/// </summary>
public class TOD_DayParameters
{
	public Gradient SkyColor = new Gradient();
	public Gradient AmbientColor = new Gradient();
	public Gradient CloudColor = new Gradient();
}
