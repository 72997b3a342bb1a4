/*
 * Spawns text notices from tnPrefab as children of this object and keeps each spawned
 * ScenarioTextNotification in ntObjects.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Random = System.Random;

public class ScenarioNotificationController : MonoBehaviour
{
	public GameObject tnPrefab;
	public float initialY = 0.5f;
	public float maxY = 4;
	public float maxTime = 3;
	public List <ScenarioTextNotification> ntObjects;
	void Awake () {
		this.ntObjects = new  List <ScenarioTextNotification>();
	}
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void addNotification(string text, NotificationColor nc, Vector3 baseOffset) {
		GameObject newGO = Instantiate(this.tnPrefab, gameObject.transform);
		ScenarioTextNotification stn = newGO.GetComponent <ScenarioTextNotification>();
		// Only y is shifted by initialY and divided by this object's y scale. For example,
		// baseOffset.y 1, initialY 0.5 and scale 0.5 give a local y of 3.
		stn.init(text, nc, new Vector2(baseOffset.x, (baseOffset.y + this.initialY)/transform.localScale.y), this.maxTime);
		// Nothing in this class removes entries from the list.
		ntObjects.Add(stn);
	}
}
