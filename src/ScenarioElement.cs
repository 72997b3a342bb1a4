/*
 * A trigger zone that reports the character entering and leaving its 2D collider to a scenario
 * controller, and keeps a store of named scenario values. AttachScenario sets the character and
 * subscribes the parent's OnTriggerEvent to OnEvent, so each enter or exit reaches the controller
 * with this GameObject and mapName. The character must be assigned, in the Inspector or by
 * AttachScenario, before the collider fires. Values read before they are set come back as float 0.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;

public class ScenarioElement : MonoBehaviour, IScenarioMember
{
	public string mapName = string.Empty;
	public bool isPutOriginal = true;

	public BaseScenarioController parentScenario;
	public GameObject character;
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
	}

	public void OnTriggerEnter2D(Collider2D other) {
		// Only the character's PolygonCollider2D counts; any other collider crossing the zone is
		// ignored.
		if (other == character.GetComponent <PolygonCollider2D>()) {
			isShipInside = true;
			TriggerEvent(ScenarioElementEvent.CharacterEnter);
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
		// The cast requires the parent to be a ScenarioController; any other
		// BaseScenarioController subtype throws InvalidCastException here.
		this.character = ((ScenarioController)this.parentScenario).character;
		this.OnEvent += parentScenario.OnTriggerEvent;
	}

	public void ReceiveScenarioEvent(ScenarioElementEvent ee, List <ITNode> data) {
	}
	public TNodeValue SetScenarioVariable (string vname, TNodeValue v) {
		this.scenarioVariables[vname] = v;
		return v;
	}
	/// <summary>
	/// A missing name is created as float 0 and stored, so later reads and writes under that name
	/// share the same entry.
	/// </summary>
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
