/*
 * Battery controller that works out Power and Weight from the library entry plus the item's
 * upgrade level, using a linear base-plus-increment formula. It recomputes both values each time
 * the properties are queried.
 */
using System.Collections.Generic;
using UnityEngine;


public class Battery_InvItemController : InvItemController {

	private float power;
	private float weight;

	public Battery_InvItemController (InvItem ii): base(ii) {

	}

	public override Dictionary<InvItemProperty, float> GetItemProperties() {
		// Recalculating before the dictionary is built keeps the cached fields in step with any
		// upgrade-level change made since the last query.
		RecalculateUpgrade ();

		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		props.Add (InvItemProperty.Power, power);
		props.Add (InvItemProperty.Weight, weight);
		return props;
	}

	/// <summary>
	/// Example: power 10, power_inc 2 at level 3 gives 10 + 3 * 2 = 16; weight follows the same
	/// formula with its own increment.
	/// </summary>
	public void RecalculateUpgrade() {
		float lv = parentInvItem.upgradeLevel;
		LibItem li = parentInvItem.getLibItem ();
		power = li.power + lv * li.power_inc;
		weight = li.weight + lv * li.weight_inc;
	}

	public override Dictionary<InvItemProperty, float> GetItemPropChange(int oldLevel) {

		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		LibItem li = parentInvItem.getLibItem ();
		props.Add (InvItemProperty.Power, li.power_inc);
		props.Add (InvItemProperty.Weight, li.weight_inc);
		return props;
	}

}
