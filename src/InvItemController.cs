/*
 * Base class for per-item behaviour. CreateController picks one controller for each InvItem by its
 * library ident, and subclasses override the virtual hooks for clicking, tapping, stats and
 * upgrades. The scene and ship controller are looked up through Camera.main on every access
 * instead of being stored, so they are null while no MainScene or character exists. By default,
 * stats report only weight and upgrades require only money.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvItemController {

	public InvItem parentInvItem;

	/// <summary>
	/// UpdateStatus is virtual, so a subclass override runs here before the subclass constructor
	/// body has assigned its fields.
	/// </summary>
	public InvItemController (InvItem ii) {
		parentInvItem = ii;
		Initialize ();
		UpdateStatus ();
	}

	public MainController mainController {
		get {
			return getMainController ();
		}
	}

	public MainScene mainScene { 
		get {
			return getMainScene ();
		}
	}

	/// <summary>
	/// Maps a property to its localisation tag and resolves the tag through ReplaceTags; a property
	/// not listed returns an empty string without a lookup.
	/// </summary>
	public static string Translate(InvItemProperty ip) {
		string res = string.Empty;
		switch (ip) {
		case InvItemProperty.Power: res = "[[InvItemProperty.Power]]"; break;
		case InvItemProperty.Brightness: res = "[[InvItemProperty.Brightness]]"; break;
		case InvItemProperty.Radius: res = "[[InvItemProperty.Radius]]"; break;
		case InvItemProperty.Consumption: res = "[[InvItemProperty.Consumption]]"; break;
		case InvItemProperty.Weight: res = "[[InvItemProperty.Weight]]"; break;
		case InvItemProperty.Shield: res = "[[InvItemProperty.Shield]]"; break;
		case InvItemProperty.Capacity: res = "[[InvItemProperty.Capacity]]"; break;
		case InvItemProperty.Bullets: res = "[[InvItemProperty.Bullets]]"; break;
		}
		if (res.Length > 0) {
			res = GameControl.control.ReplaceTags (res);
		}
		return res;
	}

	void Start () {
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Returns null unless the main camera carries a MainScene with a character, which is why
	/// subclasses check it before acting on the ship.
	/// </summary>
	public MainController getMainController() {
		MainScene mainScene = Camera.main.GetComponent<MainScene> ();
		if (mainScene != null && mainScene.character != null) {
			return mainScene.character.GetComponent<MainController> ();
		}
		return null;
	}

	public MainScene getMainScene() {
		return Camera.main.GetComponent<MainScene> ();
	}
	

	/// <summary>
	/// Uses up one unit; returns false and leaves amount unchanged when it is already 0 or below.
	/// </summary>
	public bool DecreaseAmount () {
		if (parentInvItem.amount > 0) {
			parentInvItem.amount--;
			return true;
		}
		return false;
	}



	/// <summary>
	/// Only trigger items flip state; any other item is forced off and reports false.
	/// </summary>
	public bool ToggleState() {
		if (parentInvItem.is_trigger) {
			parentInvItem.toggledOn = !parentInvItem.toggledOn;
		} else {
			parentInvItem.toggledOn = false;
		}
		return parentInvItem.toggledOn;
	}

	public virtual void Prepare() {
		
	}

	public void Initialize()
	{

	}

	public virtual PanelItemSoundType ClickAction() {
		return PanelItemSoundType.CantActivate;
	}

	public virtual void UpdateStatus ()
	{

	}

	public virtual bool IsTapable() {
		return false;
	}

	public virtual void TapAction(Vector2 screenPos, Vector2 worldPos) {

	}

	public virtual bool HasAction() {
		return false;
	}

	public virtual void DrawLeftBottomAmount (FPanelItemController pic) {

	}

	public virtual Dictionary<InvItemProperty, float> GetItemProperties() {
		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		// Upgrade increments apply only to upgradable items; otherwise weight is the library base
		// value.
		props.Add (InvItemProperty.Weight, parentInvItem.getLibItem().weight + (parentInvItem.is_upgradable ? parentInvItem.upgradeLevel * parentInvItem.getLibItem().weight_inc : 0));
		return props;
	}

	public virtual Dictionary<InvItemProperty, float> GetItemPropChange(int oldLevel) {
		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		props.Add (InvItemProperty.Weight, parentInvItem.is_upgradable ? parentInvItem.getLibItem().weight_inc : 0);

		return props;
	}

	public virtual int getUpgradeCost(int oldLevel) {
		// Cost grows with the square of the next level. Example: upgrade_cost 100 gives 100 * 4 /
		// 4 = 100 at oldLevel 0 and 100 * 16 / 4 = 400 at oldLevel 2, floored to an int.
		return Mathf.FloorToInt (parentInvItem.getLibItem ().upgrade_cost * (oldLevel + 2) * (oldLevel + 2) / 4f);
	}

	public virtual Dictionary<string, int> GetItemUpgradeRequirements(int oldLevel) {
		Dictionary<string, int> rets = new Dictionary<string, int> ();
		rets.Add ("money", getUpgradeCost(oldLevel));
		return rets;
	}

	/// <summary>
	/// Unrecognised idents fall back to Default_InvItemController, so every item gets a controller;
	/// the three fuel cell tiers share one class, and so do the three energy cell tiers.
	/// </summary>
	public static InvItemController CreateController(InvItem ii) {
		string libIdent = ii.libIdent;
		InvItemController res;

		switch (libIdent) {
		case "fuelcell-1":
		case "fuelcell-2":
		case "fuelcell-3":
			res = new FuelCell_InvItemController (ii);
			break;
		case "energycell-1":
		case "energycell-2":
		case "energycell-3":
			res = new EnergyCell_InvItemController (ii);
			break;
		case "light-lamp":
			res = new LightLamp_InvItemController (ii);
			break;
		case "laser-cannon":
			res = new LaserCannon_InvItemController (ii);
			break;
		case "nuclear-miner":
			res = new NuclearMiner_InvItemController (ii);
			break;
		case "tiny-battery-mk1":
			res = new Battery_InvItemController (ii);
			break;
		case "fuel-tank":
			res = new FuelTank_InvItemController (ii);
			break;
		case "small-cargo-bay":
			res = new CargoBay_InvItemController (ii);
			break;
		case "proton-engine":
			res = new ProtonEngine_InvItemController (ii);
			break;
		default:
		res = new Default_InvItemController (ii);
			break;
		}

		return res;
	}

}
