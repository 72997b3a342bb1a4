using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One inventory item cell on a VirtualPixelCanvas: icon, amount of a grouping item, upgrade
/// level, selection frame. Item id 0 is an empty filler cell.
/// </summary>
public class PanelItemController : MonoBehaviour
{
	public enum PlaceType
	{
		Panel,
		Inventory
	}

	public delegate void OnClickHandler(PanelItemController item);

	public event OnClickHandler OnClick;

	public int itemId;
	public bool isSelected;
	public PlaceType placeType;

	// Children filled by the prefab: icon (Image), lbAmount and lbLevel (TextMeshProUGUI),
	// selectionFrame and toggledMark (shown or hidden).
	public GameObject icon;
	public GameObject lbAmount;
	public GameObject lbLevel;
	public GameObject selectionFrame;
	public GameObject toggledMark;

	/// <summary>
	/// center and size are in virtual pixels of parentCanvas's VirtualPixelCanvas.
	/// </summary>
	public void SetData(int itemId, Vector2 center, Vector2 size, GameObject parentCanvas, PlaceType placeType)
	{
		this.itemId = itemId;
		this.placeType = placeType;

		parentCanvas.GetComponent<VirtualPixelCanvas>().setElementRelativePosition(gameObject, center - size / 2f, size);

		Redraw();
	}

	private void Redraw()
	{
		InvItem ii = itemId > 0 ? GameControl.control.playerData.inventory.getItemData(itemId) : null;

		string amount = string.Empty;
		string level = string.Empty;
		Sprite sprite = null;
		if (ii != null)
		{
			sprite = ii.icon;
			if (ii.is_grouping)
				amount = string.Format("{0:D}", ii.amount);
			if (ii.is_upgradable && ii.upgradeLevel > 0)
				level = "+" + ii.upgradeLevel;
		}

		icon.GetComponent<Image>().sprite = sprite;
		icon.SetActive(sprite != null);
		lbAmount.GetComponent<TextMeshProUGUI>().text = amount;
		lbLevel.GetComponent<TextMeshProUGUI>().text = level;
		selectionFrame.SetActive(isSelected && ii != null);
		// Only the quick panel shows whether a trigger item is switched on.
		toggledMark.SetActive(placeType == PlaceType.Panel && ii != null && ii.is_toggledOn);
	}

	// Called by the cell's Button.
	public void OnBtnClick()
	{
		if (OnClick != null)
			OnClick(this);
	}
}
