/*
 * Cargo bay item that owns a 20-slot CargoInventory and also acts as a scenario member named
 * Cargo. Clicking it drops a barrel prefab below the active ship. Collecting items adds them to
 * the inventory and can raise an OnItemCollected scenario trigger. Scenario scripts read stored
 * amounts through the Count custom function and keep their own variables in a per-item dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CargoBay_InvItemController : InvItemController, IScenarioMember
{
	/// <summary>
	/// Variables written by scenario scripts; GetScenarioVariable creates an unknown name on first
	/// read as float 0.
	/// </summary>
	protected Dictionary<string, TNodeValue> scenarioVariables;

	private CargoInventory cargoInventory;

	public CargoBay_InvItemController(InvItem ii):base(ii)
	{
		cargoInventory = new CargoInventory ();
		cargoInventory.capacity = 20;

		scenarioVariables = new Dictionary<string, TNodeValue>();
	}

	public override bool HasAction() {
		return true;
	}

	public override PanelItemSoundType ClickAction()
	{
		if (mainScene != null && mainController != null && mainController.shipIsActive) {

			// The barrel appears two units below the ship and one unit further along z, and it is
			// parented under the scene objects container.
			Vector3 spawnPosition = mainController.gameObject.transform.position + new Vector3 (0, -2, 1);
			GameObject barrel = UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("ItemPrefabs/LiveBarrel"), spawnPosition, Quaternion.identity, mainScene.sceneObjects.GetComponent<Transform> ());
			// Copying the ship's velocity makes the dropped barrel move with the ship instead of
			// starting at rest.
			barrel.GetComponent<Rigidbody2D> ().velocity = mainController.gameObject.GetComponent<Rigidbody2D> ().velocity;
			
			return PanelItemSoundType.Activation;
		}
		return PanelItemSoundType.CantActivate;
	}

	void Start ()
	{

	}

	void Update ()
	{

	}

	public void Clear() {
		cargoInventory.Reset ();
	}

	public bool CheckPlace(string ident, int amount) {
		return cargoInventory.isCanAdd (ident, amount);
	}

	public bool CollectItem (string ident, int amount, bool isTriggerEvent)
	{
		cargoInventory.AddItem (ident, amount);
		if (isTriggerEvent) {
			ScenarioController cont = mainScene.scenarioObject.GetComponent<ScenarioController>();
			// The trigger data carries the collected ident, so scenario handlers can tell what was
			// picked up.
			cont.MakeTrigger(new ScenarioTrigger(cont, getMapName(), ScenarioElementEvent.OnItemCollected, (TNodeValue)0f, new List<ITNode> { (TNodeValue)ident }));
		}
		return true;
	}

	public string getMapName() {
		return "Cargo";
	}

	public void AttachScenario (BaseScenarioController sc)
	{

	}

	public void ReceiveScenarioEvent (ScenarioElementEvent ee, List<ITNode> data)
	{
		
	}

	public TNodeValue SetScenarioVariable(string vname, TNodeValue v) {
		scenarioVariables [vname] = v;
		return v;
	}

	public TNodeValue GetScenarioVariable(string vname) {
		if (!scenarioVariables.ContainsKey(vname)) {
			scenarioVariables [vname] = new TNodeValue ();
			scenarioVariables [vname].SetFloat (0);
		}
		return scenarioVariables[vname];
	}

	public TNodeValue CustomFunctionCall(TNodeDynamic dyn) {
		switch (dyn.propertyName) {
		// Count with a parameter returns that ident's amount summed over every stack; any other
		// name, or Count without a parameter, yields 0.
		case "Count": if (dyn.parameters.Count > 0) {
				string objName = dyn.parameters[0].Calculate().GetString();
				int amount = cargoInventory.getItemsAmount(objName);
				return (TNodeValue)amount;
			}
			break;
		}
		return (TNodeValue)0;
	}

}
