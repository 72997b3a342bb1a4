using UnityEngine;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// Inventory panel of the select-level screen: lists the player's items, with amount and upgrade
/// level, and how much of the capacity they fill.
/// </summary>
public class InventoryControlPanel : MonoBehaviour
{
	// TextMeshProUGUI for the list.
	public GameObject itemsText;

	public void ShowPanel()
	{
		string header = GameControl.control.ReplaceTags("[[InventoryPanel.Header]]");
		Camera.main.GetComponent<SelectLevelController>().setHeaderText("<color=#ff812e>" + header + "</color>");

		PlayerInventory inventory = GameControl.control.playerData.inventory;
		Dictionary<int, InvItem> items = inventory.getAllItems();
		string text = items.Count + " / " + inventory.capacity;
		foreach (InvItem ii in items.Values)
		{
			LibItem li = ii.getLibItem();
			text += "\n" + li.getLocalizedName() + " (" + li.getLocalizedType() + ")";
			if (ii.is_grouping)
				text += " x" + ii.amount;
			if (ii.is_upgradable && ii.upgradeLevel > 0)
				text += " +" + ii.upgradeLevel;
		}
		itemsText.GetComponent<TextMeshProUGUI>().text = text;

		gameObject.SetActive(true);
	}

	// Called by the panel's close Button: back to the asteroids, as the select-level screen does.
	public void OnCloseBtnClick()
	{
		Camera.main.GetComponent<SelectLevelController>().ActivatePanel(SLCPanel.Asteroids, true, true);
	}
}
