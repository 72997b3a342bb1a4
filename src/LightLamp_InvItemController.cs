/*
 * Lamp equipment: when toggled on while the ship is active, it lights the ship's lightInHands
 * light with colour, intensity and size taken from library stats and upgrade level, and burns fuel
 * every frame it is lit. Prepare hooks Update to mainController.PeripheralUpdate. Update compares
 * ship-active and toggle state with cached copies and calls Redraw only when one changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightLamp_InvItemController : InvItemController
{
	/// <summary>
	/// Last seen state; both start false, so the first Update that sees the lamp on and the ship
	/// active triggers Redraw.
	/// </summary>
	protected bool old_shipIsActive = false;
	protected bool old_isToggledOn = false;
	private bool isOn = false;
	/// <summary>
	/// Placeholders; the constructor's RecalculateUpgrade replaces them from library data.
	/// </summary>
	private float consumption = 0.12f;
	private float lightRadius = 8f;
	private float intensity = 1f;
	private Color color = new Color (0.1f, 0.1f, 0.1f);
	private float cl = 0.1f;
	private float weight = 10;

	public LightLamp_InvItemController (InvItem ii) : base (ii)
	{
		RecalculateUpgrade ();
		UpdateStatus ();
	}

	public override bool HasAction ()
	{
		return true;
	}

	public override PanelItemSoundType ClickAction ()
	{
		if (mainScene != null && mainController != null && mainController.shipIsActive) {
			ToggleState ();
			UpdateStatus ();
			return parentInvItem.is_toggledOn ? PanelItemSoundType.Activation : PanelItemSoundType.Deactivation;
		
		}
		return PanelItemSoundType.CantActivate;
	}

	public override void UpdateStatus ()
	{
		Update ();
	}

	public override void Prepare ()
	{
		if (mainController != null) {
			// Removing before adding keeps a single handler across repeated Prepare calls, which
			// avoids double fuel use.
			mainController.PeripheralUpdate -= Update;
			mainController.PeripheralUpdate += Update;
		}
		Update ();
	}

	public override Dictionary<InvItemProperty, float> GetItemProperties ()
	{
		RecalculateUpgrade ();
		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		// Brightness is shown as a percent and consumption per minute. A consumption stat of 6 is
		// stored as 0.1 per second and shown as 6 again.
		props.Add (InvItemProperty.Brightness, cl * 100);
		props.Add (InvItemProperty.Consumption, consumption * 60);
		props.Add (InvItemProperty.Weight, weight);
		
		return props;
	}

	public void RecalculateUpgrade ()
	{
		float upLvl = parentInvItem.upgradeLevel;
		LibItem li = parentInvItem.getLibItem ();

		// For example, brightness 40 with brightness_inc 10 at level 2 gives cl 0.6 and a grey of
		// (0.6, 0.6, 0.6).
		cl = (li.brightness + upLvl * li.brightness_inc) / 100f;
		color = new Color (cl, cl, cl, 1f);
		intensity = 1f;
		consumption = (li.consumption + upLvl * li.consumption_inc) / 60;
		lightRadius = li.radius + upLvl * li.radius_inc;
		weight = li.weight + upLvl * li.weight_inc;
	}

	public override Dictionary<InvItemProperty, float> GetItemPropChange (int oldLevel)
	{
		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();

		LibItem li = parentInvItem.getLibItem ();
		
		// Reports the per-level increments; oldLevel is not used.
		props.Add (InvItemProperty.Brightness, li.brightness_inc);
		props.Add (InvItemProperty.Consumption, li.consumption_inc);
		props.Add (InvItemProperty.Weight, li.weight_inc);

		return props;
	}

	public void Redraw ()
	{
		if (old_isToggledOn && old_shipIsActive) {
			RecalculateUpgrade ();
			isOn = true;
			mainController.lightInHands.GetComponent<SFLight> ().color = color;
			mainController.lightInHands.GetComponent<SFLight> ().intensity = intensity;
			mainController.lightInHands.GetComponent<RectTransform> ().sizeDelta = new Vector2 (lightRadius, lightRadius);
		} else {
			// Turning off only disables the light and leaves the last colour and size on it.
			isOn = false;
		}
		mainController.lightInHands.GetComponent<SFLight> ().enabled = isOn;
	}

	public void Update ()
	{
		if (mainController != null) {
			if (old_shipIsActive != mainController.shipIsActive 
				|| old_isToggledOn != parentInvItem.is_toggledOn) {
				old_shipIsActive = mainController.shipIsActive;
				old_isToggledOn = parentInvItem.is_toggledOn;
				Redraw ();
			}
			if (old_shipIsActive && old_isToggledOn) {
				// Consumption is per second, so it is scaled by frame time; this runs on every
				// call while lit, not just on state changes.
				mainController.useFuel (consumption * Time.deltaTime);
			}
		}
	}
}
