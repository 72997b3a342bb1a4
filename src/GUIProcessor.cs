using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a list of mobile button objects; no behaviour here.
/// </summary>
public class GUIProcessor : MonoBehaviour {

	public List<GameObject> mobileButtons;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}



}
