/*
 * Makes an SFLight flicker by switching its intensity between 0 and its stored value. Each phase
 * lasts a random time within the on or off range, and a sound plays at a slightly varied pitch on
 * each switch.
 */
using UnityEngine;

public class LightFlashController : MonoBehaviour {

    public float onTimeMin = 1f;
    public float onTimeMax = 1f;
    public float offTimeMin = 0f;
    public float offTimeMax = 0f;

    public Color initialColor;
    public float initialIntensity;

    public bool is_stored = false;

    public bool isOn = true;
    public float nextSwitchTime = 0f;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        // The light's starting values are captured once, on the first frame, and restored on each
        // switch back on.
        if (is_stored == false)
        {
            initialColor = this.GetComponent<SFLight>().color;
            initialIntensity = this.GetComponent<SFLight>().intensity;
            is_stored = true;
        }
        
        // A flicker happens only when offTimeMax is set. nextSwitchTime starts at 0, so the first
        // frame turns the light off.
        if (offTimeMax > 0.01f && Time.time >= nextSwitchTime)
        {
            SFLight sfl = GetComponent<SFLight>();
            float timespan = 1f;
            if (isOn)
            {
                isOn = false;
                sfl.intensity = 0f;
                // Random.value is in [0, 1], so the span lies between offTimeMin and offTimeMax.
                timespan = Random.value * (offTimeMax - offTimeMin) + offTimeMin;
            }
            else
            {
                isOn = true;
                sfl.intensity = initialIntensity;
                timespan = Random.value * (onTimeMax - onTimeMin) + onTimeMin;
            }
            // Pitch lands between 0.9 and 1.1.
            this.GetComponent<AudioSource>().pitch = (Random.value - 0.5f)/5f + 1f;
            this.GetComponent<AudioSource>().Play();
            nextSwitchTime = Time.time + timespan;
        }
    }
}
