/*
 * Fuel tank controller that computes Capacity and Weight as the library base value plus the
 * upgrade level times each increment. It refreshes both values on every property query.
 */
using System.Collections.Generic;
using UnityEngine;

public class FuelTank_InvItemController : InvItemController {


	private float capacity;
	private float weight;

	public FuelTank_InvItemController (InvItem ii): base(ii) {

	}

	public override Dictionary<InvItemProperty, float> GetItemProperties() {
		RecalculateUpgrade ();

		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		props.Add (InvItemProperty.Capacity, capacity);
		props.Add (InvItemProperty.Weight, weight);
		return props;
	}

	/// <summary>
	/// Example: capacity 100, capacity_inc 25 at level 2 gives 100 + 2 * 25 = 150.
	/// </summary>
	public void RecalculateUpgrade() {
		float lv = parentInvItem.upgradeLevel;
		LibItem li = parentInvItem.getLibItem ();
		capacity = li.capacity + lv * li.capacity_inc;
		weight = li.weight + lv * li.weight_inc;
	}

	/// <summary>
	/// Reports one level's increments, which under the linear formula are the difference between
	/// any two adjacent levels.
	/// </summary>
	public override Dictionary<InvItemProperty, float> GetItemPropChange(int oldLevel) {

		Dictionary<InvItemProperty, float> props = new Dictionary<InvItemProperty, float> ();
		LibItem li = parentInvItem.getLibItem ();
		props.Add (InvItemProperty.Capacity, li.capacity_inc);
		props.Add (InvItemProperty.Weight, li.weight_inc);
		return props;
	}

}
