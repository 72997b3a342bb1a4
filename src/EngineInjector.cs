/*
 * Keeps two opposed pairs of thrust levels in the 0..1 range and eases them toward a stick input
 * at a capped rate per second, so a sudden input ramps up instead of jumping. Reset zeroes the
 * levels and sets that rate; with a zero maxChangeSpeed no level ever changes.
 */
using UnityEngine;

[System.Serializable]
public struct EngineInjector
{
	public float left;
	public float right;
	public float up;
	public float down;
	public Vector2 maxChangeSpeed;

	public void Reset(Vector2 maxChSpeed) {
		left = 0f;
		right = 0f;
		up = 0f;
		down = 0f;
		maxChangeSpeed = maxChSpeed;
	}
	
	/// <summary>
	/// Inputs within ±0.0001 count as zero and let both sides of a pair decay. Example:
	/// maxChangeSpeed.x = 2 and deltaTime = 0.1 give a step of 0.2, so left goes from 0.5 to 0.7
	/// toward move = 1. Toward move = 0.6 it lands on 0.6 exactly, because the step is capped by
	/// the remaining gap.
	/// </summary>
	public void ApplyTargetValue(float deltaTime, float move, float moveup) {
		float moveX = deltaTime * maxChangeSpeed.x;
		if (move > 0.0001f) {
			// A positive move drives left toward move and, on the next line, bleeds right off
			// toward zero; the negative branch mirrors this.
			left = Mathf.Min(Mathf.Max(left + Mathf.Sign(move - left) * Mathf.Min(moveX, Mathf.Abs(move - left)), 0f), 1f);
			right = Mathf.Max(right - moveX, 0f);
		} else if (move < - 0.0001f) {
			right = Mathf.Min(Mathf.Max(right + Mathf.Sign(-move - right) * Mathf.Min(moveX, Mathf.Abs(-move - right)), 0f), 1f);
			left = Mathf.Max(left - moveX, 0f);
		} else {
			right = Mathf.Max(right - moveX, 0f);
			left = Mathf.Max(left - moveX, 0f);
		}
		
		float moveY = deltaTime * maxChangeSpeed.y;
		if (moveup > 0.0001f) {
			// A positive moveup drives down, and a negative one drives up.
			down = Mathf.Min(Mathf.Max(down + Mathf.Sign(moveup - down) * Mathf.Min(moveY, Mathf.Abs(moveup - down)), 0f), 1f);
			up = Mathf.Max(up - moveY, 0f);
		} else if (moveup < - 0.0001f) {
			up = Mathf.Min(Mathf.Max(up + Mathf.Sign(-moveup - up) * Mathf.Min(moveY, Mathf.Abs(-moveup - up)), 0f), 1f);
			down = Mathf.Max(down - moveY, 0f);
		} else {
			up = Mathf.Max(up - moveY, 0f);
			down = Mathf.Max(down - moveY, 0f);
		}
	}

}
