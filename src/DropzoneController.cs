/*
 * Tracks nuclear bombs overlapping a 2D trigger zone and shows their state through sprite colours
 * and scenario events. Trigger enter and exit keep minesInside keyed by bomb and set underShip
 * while any bomb is inside. Update compares underShip and isMined with their values from the
 * previous frame, repainting on change and raising Mined when the mined state flips.
 * AttachScenario subscribes the scenario to those events. Scenario variables live in a dictionary,
 * except "ismined", which is computed on each read.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 618

public class DropzoneController : MonoBehaviour, IScenarioMember {
	public delegate void OnEventHandler(GameObject go,string name,ScenarioElementEvent ee);
	public event OnEventHandler OnEvent;// Callbacks
	
	public BaseScenarioController parentScenario = null;
	
	public string mapName;
	public Vector3 globalCoords;
	public float originalWidth;
	public float originalHeight;
	public float ppu = 32;
	public GameObject redCross;
	

	public MainScene mainScene = null;
	public bool  underShip=false;
	private bool oldUnderShip = false;
	private bool oldIsMined = false;
	
	/// <summary>
	/// The stored bool is the isInstalled value at entry; isMined ignores it and queries each key
	/// live.
	/// </summary>
	public Dictionary<NuclearBombController,bool> minesInside;
	public MapObject mapObject = null;
	
	public Dictionary<string, TNodeValue> scenarioVariables = null;
	
	
	public void OnTriggerEnter2D(Collider2D other){
		GameObject g=other.gameObject;
		NuclearBombController nbc = g.GetComponent<NuclearBombController>();
		if (nbc!=null)
			if (!minesInside.ContainsKey(nbc))
				minesInside.Add(nbc,nbc.isInstalled());
		
		// This is recomputed after each entry, so a repeated enter from a bomb already tracked
		// leaves the count unchanged.
		underShip = minesInside.Count > 0;
	}
	
	public void OnTriggerExit2D(Collider2D other){
		GameObject g=other.gameObject;
		NuclearBombController nbc = g.GetComponent<NuclearBombController>();
		if (nbc!=null)
			if (minesInside.ContainsKey(nbc))
				minesInside.Remove(nbc);
		underShip = minesInside.Count > 0;
	}
	
	void Awake () {
		// These are created in Awake so they exist before any trigger callback runs.
		minesInside = new Dictionary<NuclearBombController, bool>();
		mainScene = Camera.main.GetComponent<MainScene>();
		scenarioVariables = new Dictionary<string, TNodeValue>();
	}
	
	void Start () {
		
	}
	
	
	public bool isMined(){
		bool t = false;
		foreach (NuclearBombController bomb in minesInside.Keys)
		{
			if (bomb.isInstalled()){
				t=true;
				break;
			}
		}
		return t;
	}
	
	public void forceUpdateDesign(){
		
		// Nothing inside paints the zone and cross red. A bomb inside hides the cross with zero
		// alpha, and the zone turns green if any bomb is installed, yellow otherwise.
		if (underShip){
			redCross.GetComponent<SpriteRenderer>().color = new Color(0,0,0,0);
			if (isMined())
				GetComponent<SpriteRenderer>().color = new Color(0.23f,0.89f,0,0.5f);
			else
				GetComponent<SpriteRenderer>().color = new Color(0.89f,0.89f,0,0.5f);
		} else {
			GetComponent<SpriteRenderer>().color = new Color(0.89f,0.125f,0,0.5f);
			redCross.GetComponent<SpriteRenderer>().color = new Color(0.89f,0.125f,0,0.5f);
		}

		
	}
	
	void Update () {
		
		if (oldUnderShip!=underShip){
			forceUpdateDesign();
			oldUnderShip = underShip;
		}
		
		bool nowMined = isMined();
		// Mined fires on both transitions, so it also fires when the last installed bomb leaves or
		// stops being installed.
		if (oldIsMined!=nowMined){
			TriggerEvent(ScenarioElementEvent.Mined);
			forceUpdateDesign();
			oldIsMined=nowMined;
		}
	}
	

	
	public void TriggerEvent(ScenarioElementEvent ee){
		if (OnEvent!=null)
			OnEvent(gameObject, mapObject.name, ee);
	}
	
	#region scenario_members
	public void AttachScenario(BaseScenarioController scenario){
		parentScenario = scenario;
		OnEvent += scenario.OnTriggerEvent;
	}
	
	public string getMapName(){
		return mapName;
	}
	
	public void ReceiveScenarioEvent(ScenarioElementEvent ee, List<ITNode> data){
		
	}
	
	public TNodeValue SetScenarioVariable(string vname, TNodeValue v){
		scenarioVariables[vname] = v;
		return v;
	}
	
	public TNodeValue GetScenarioVariable(string vname){
		switch (vname){
			case "ismined":
				return (isMined())?1:0;
			default:
				// An unknown name is stored as float 0 on first read, so later reads return that
				// same stored value.
				if (!scenarioVariables.ContainsKey(vname)){
					scenarioVariables[vname] = new TNodeValue();
					scenarioVariables[vname].SetFloat(0);
				}
				return scenarioVariables[vname];
		}
	}
	
	public TNodeValue CustomFunctionCall( TNodeDynamic dyn ){
		return 0f;
	}
	#endregion
}
