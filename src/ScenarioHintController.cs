/*
 * A pickup hint that reports the character entering and leaving its collider the way a scenario
 * element does. On the first entry, or on a Destroy event from the scenario, it plays the pickup
 * sound and shrinks itself away. The shrink runs through destroyStep: it is -1 while idle, and
 * setting it to 1 starts the shrink. Update then scales x and y to destroyStep, lowers it by
 * deltaTime / 0.5 each frame, and destroys the GameObject once it reaches 0.01, about half a
 * second later.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;

public class ScenarioHintController : MonoBehaviour, IScenarioMember
{
	public string mapName = string.Empty;
	public bool isPutOriginal = true;

	public BaseScenarioController parentScenario;
	public GameObject character;
	public GameObject pickupSound;
	/// <summary>
	/// A value of -1 means idle; any value above 0.01 means a shrink is in progress and gives the
	/// current scale.
	/// </summary>
	private float destroyStep = -1f;
	private const float destroyTimeMax = 0.5f;

	public bool isShipInside = false;

	protected Dictionary <string, TNodeValue> scenarioVariables;
	// Use this for initialization
	void Start ()
	{
		scenarioVariables = new Dictionary <string, TNodeValue>();
	}

	// Update is called once per frame
	void Update ()
	{
		if (destroyStep > 0.01f) {
			float p = destroyStep;
			transform.localScale = new Vector3 (p, p, 1f);
			// At 60 fps, deltaTime is about 0.0167, so the step drops by about 0.033 per frame and
			// takes about 30 frames to go from 1 to 0.01.
			destroyStep -= Time.deltaTime / destroyTimeMax;
			if (destroyStep <= 0.01f) {
				Destroy(this.gameObject);
			}
		}
	}

	public void OnTriggerEnter2D(Collider2D other) {
		if (other == character.GetComponent <PolygonCollider2D>()) {
			isShipInside = true;
			TriggerEvent(ScenarioElementEvent.CharacterEnter);
			// The negative check starts the shrink and sound only once, so re-entering during the
			// shrink neither restarts it nor replays the sound.
			if (destroyStep < 0) {
				destroyStep = 1f;
				pickupSound.GetComponent <AudioSource>().Play();
			}
		}
	}

	public void OnTriggerExit2D(Collider2D other) {
		if (other == character.GetComponent <PolygonCollider2D>()) {
			isShipInside = false;
			TriggerEvent(ScenarioElementEvent.CharacterExit);
		}
	}

	// event
	public delegate void OnEventHandler (GameObject go, string name, ScenarioElementEvent ee);
	public event OnEventHandler OnEvent;

	public void TriggerEvent (ScenarioElementEvent ee)
   	{
		if (OnEvent != null)
		{
			OnEvent (gameObject, mapName, ee);
		}
	}
	public String getMapName () {
		return mapName;
	}
	// IScenarioMember
	public void AttachScenario (BaseScenarioController sc) {
		this.parentScenario = sc;
		this.character = ((ScenarioController)this.parentScenario).character;
		this.OnEvent += parentScenario.OnTriggerEvent;
	}

	public void ReceiveScenarioEvent(ScenarioElementEvent ee, List <ITNode> data) {
		// This path has no idle check, so a Destroy event during a shrink resets the scale to full
		// and plays the sound again.
		if (ee == ScenarioElementEvent.Destroy) {
			destroyStep = 1f;
			pickupSound.GetComponent <AudioSource>().Play();
		}
	}
	public TNodeValue SetScenarioVariable (string vname, TNodeValue v) {
		this.scenarioVariables[vname] = v;
		return v;
	}
	public TNodeValue GetScenarioVariable (string vname) {
		if (!this.scenarioVariables.ContainsKey(vname)) {
			this.scenarioVariables[vname] = new TNodeValue();
			this.scenarioVariables[vname].SetFloat(0f);
		}
		return this.scenarioVariables[vname];
	}

	public TNodeValue CustomFunctionCall (TNodeDynamic dyn) {
		return new TNodeValue();
	}
}
