using UnityEngine;

/// <summary>
/// Steam generator: a puff from its ParticleSystem every period seconds, the first starttime
/// seconds after the level starts.
/// </summary>
public class SteamScript : MonoBehaviour
{
	public float period = 4f;
	public float starttime = 2f;

	private float nextPuffTime;

	void Start()
	{
		nextPuffTime = Time.time + starttime;
	}

	void Update()
	{
		if (Time.time >= nextPuffTime)
		{
			GetComponent<ParticleSystem>().Play();
			nextPuffTime += period;
		}
	}
}
