using UnityEngine;

//Fonctions utilitaires communes à tous les scripts : limites, interpolations et raccourcis sur les vecteurs
public static class Utilities
{
	public enum CalculMode { NoYAxis, ThreeAxis }
	public enum LimitMode { Smooth }

	public static float Delta { get { return Time.deltaTime; } }

	/// <summary>
	/// Clamps value to [min, max]; with loop it wraps into [min, max) instead, e.g. 370 in 0..360 gives 10.
	/// </summary>
	public static float Limit(float value, float min, float max, bool loop)
	{
		if (!loop)
			return Mathf.Clamp(value, min, max);

		float range = max - min;
		return ((value - min) % range + range) % range + min;
	}

	public static float AddWithLimit(this float value, float add, float min, float max, bool loop = false)
	{
		return Limit(value + add, min, max, loop);
	}

	public static float Lerp(this float a, float b, float t)
	{
		return a + (b - a) * t;
	}

	public static float Linearity(float t, float startLinearity)
	{
		return Mathf.Pow(t, startLinearity);
	}

	/// <summary>
	/// Moves value down by amount without passing limit; with bothSides a value under limit moves up toward it.
	/// </summary>
	public static float SubtractFloat(this float value, float amount, float limit, bool bothSides = false)
	{
		if (bothSides && value < limit)
			return Mathf.Min(value + amount, limit);

		return Mathf.Max(value - amount, limit);
	}

	/// <summary>
	/// Shortens the vector (its horizontal part with NoYAxis) by amount, down to zero.
	/// </summary>
	public static Vector3 SubtractMagnitude(this Vector3 value, float amount, CalculMode mode)
	{
		Vector3 part = mode == CalculMode.NoYAxis ? value.SetY(0) : value;
		Vector3 result = part.normalized * part.magnitude.SubtractFloat(amount, 0);
		return mode == CalculMode.NoYAxis ? result.SetY(value.y) : result;
	}

	/// <summary>
	/// Adds add to value without passing limit (on the horizontal part only with NoYAxis). A vector that was
	/// already faster than limit may keep its speed minus smooth, so extra speed decays instead of being cut.
	/// </summary>
	public static Vector3 AddWithLimit(this Vector3 value, Vector3 add, float limit, CalculMode mode, LimitMode limitMode, float smooth)
	{
		Vector3 old = mode == CalculMode.NoYAxis ? value.SetY(0) : value;
		Vector3 sum = old + (mode == CalculMode.NoYAxis ? add.SetY(0) : add);
		float max = Mathf.Max(limit, old.magnitude - smooth);

		if (sum.magnitude > max)
			sum = sum.normalized * max;

		return mode == CalculMode.NoYAxis ? sum.SetY(value.y + add.y) : sum;
	}

	public static Vector3 SetX(this Vector3 v, float x) { v.x = x; return v; }
	public static Vector3 SetY(this Vector3 v, float y) { v.y = y; return v; }
	public static Vector3 SetZ(this Vector3 v, float z) { v.z = z; return v; }
	public static Vector3 AddZ(this Vector3 v, float z) { v.z += z; return v; }
	public static Vector2 SetX(this Vector2 v, float x) { v.x = x; return v; }
	public static Vector2 SetY(this Vector2 v, float y) { v.y = y; return v; }
	public static Vector3 ToXZ(this Vector2 v) { return new Vector3(v.x, 0, v.y); }
	public static Color SetA(this Color c, float a) { c.a = a; return c; }

	public static void SetLayerOfAllChildrens(this Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
			child.SetLayerOfAllChildrens(layer);
	}
}
