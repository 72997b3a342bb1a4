/*
 * Rotates the object about the Z axis at 90 degrees per second, computed from Time.time so the
 * angle depends only on elapsed time.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	void Update()
	{
		transform.rotation = Quaternion.AngleAxis (90.0f * Time.time, Vector3.forward);
	}
}
