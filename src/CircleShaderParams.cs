using UnityEngine;

/// <summary>
/// The values of the circle shader used by the crosshair's hit and kill markers.
/// </summary>
[System.Serializable]
public class CircleShaderParams
{
	public float radius;
	public float thickness;
	public float alpha;

	public static void SetShaderWithParams(Material mat, CircleShaderParams parameters)
	{
		mat.SetFloat("_Radius", parameters.radius);
		mat.SetFloat("_Thickness", parameters.thickness);
		mat.SetFloat("_Alpha", parameters.alpha);
	}

	public static CircleShaderParams Lerp(CircleShaderParams a, CircleShaderParams b, float t)
	{
		return new CircleShaderParams { radius = a.radius.Lerp(b.radius, t), thickness = a.thickness.Lerp(b.thickness, t), alpha = a.alpha.Lerp(b.alpha, t) };
	}
}
