/*
 * Keeps a float range whose min is never above max and offers tests, clamps and mappings against
 * it.
 */
using System;
using UnityEngine;

[Serializable]
public class Limit
{
	public float min;
	public float max;

	public Limit()
	{
		min = 0f;
		max = 1f;
	}

	/// <summary>
	/// Arguments given in reverse order are swapped, so Limit(5, 2) holds 2 to 5.
	/// </summary>
	public Limit(float lMin, float lMax)
	{
		if(lMin <= lMax)
		{
			min = lMin;
			max = lMax;
		}
		else
		{
			min = lMax;
			max = lMin;
		}
	}

	/// <summary>
	/// Each setter ignores a value that would cross the other bound.
	/// </summary>
	public float Min
	{
		get { return min; }
		set
		{
			if(min != value && value <= max)
				min = value;
		}
	}

	public float Max
	{
		get { return max; }
		set
		{
			if(max != value && value >= min)
				max = value;
		}
	}

	public float Range
	{
		get { return max - min; }
	}

	public bool IsIn(float value)
	{
		return value >= min && value <= max;
	}

	public bool IsUpper(float value)
	{
		return value > max;
	}

	public bool IsLower(float value)
	{
		return value < min;
	}

	public float Clamp(float value)
	{
		return Mathf.Clamp(value, min, max);
	}

	/// <summary>
	/// Pulls an out-of-range value toward its nearest bound by fraction t and snaps once within 1%
	/// of Range. With 0..10, value -5 and t 0.5 give -2.5, while -0.05 gives -0.025, which is
	/// within 0.1, so the result is 0.
	/// </summary>
	public float SmoothClamp(float value, float t)
	{
		float result = value;
		if(IsLower(value))
		{
			result = Mathf.Lerp(value, min, t);
			if(min - result < Range * 0.01f)
				result = Clamp(value);
		}
		else if(IsUpper(value))
		{
			result = Mathf.Lerp(value, max, t);
			if(result - max < Range * 0.01f)
				result = Clamp(value);
		}
		return result;
	}

	/// <summary>
	/// Wraps the value into the range: 2..5 with value 6 gives Repeat(4, 3) + 2 = 3.
	/// </summary>
	public float RepeatClamp(float value)
	{
		return Mathf.Repeat(value - min, max - min) + min;
	}

	public float Lerp(float value)
	{
		return Mathf.Lerp(min, max, value);
	}

	public float InverseLerp(float value)
	{
		return Mathf.InverseLerp(min, max, value);
	}

	public float SmoothStep(float value)
	{
		return Mathf.SmoothStep(min, max, value);
	}

	public float Remap(Limit l, float value)
	{
		return Lerp(l.InverseLerp(value));
	}

	public float Remap(float From, float To, float value)
	{
		return Lerp(Mathf.InverseLerp(From, To, value));
	}
}
