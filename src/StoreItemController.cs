using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One store cell on a VirtualPixelCanvas: the store item's icon, units sold and price. Item id 0
/// is an empty filler cell.
/// </summary>
public class StoreItemController : MonoBehaviour
{
	public delegate void OnClickHandler(StoreItemController item);

	public event OnClickHandler OnClick;

	public int itemId;
	public bool isSelected;

	// Children filled by the prefab: icon (Image), lbAmount and lbPrice (TextMeshProUGUI),
	// selectionFrame (shown or hidden).
	public GameObject icon;
	public GameObject lbAmount;
	public GameObject lbPrice;
	public GameObject selectionFrame;

	/// <summary>
	/// center and size are in virtual pixels of container's VirtualPixelCanvas.
	/// </summary>
	public void SetData(int storeItemId, Vector2 center, Vector2 size, GameObject container)
	{
		itemId = storeItemId;

		container.GetComponent<VirtualPixelCanvas>().setElementRelativePosition(gameObject, center - size / 2f, size);

		StoreItem si = itemId > 0 ? GameControl.control.items_library.getStoreItem(itemId) : null;
		Sprite sprite = null;
		string amount = string.Empty;
		string price = string.Empty;
		if (si != null)
		{
			sprite = si.icon;
			if (si.num > 1)
				amount = string.Format("{0:D}", si.num);
			// Floored as the store charges it.
			price = "$ " + string.Format("{0:F0}", Mathf.Floor(si.getPrice()));
		}
		icon.GetComponent<Image>().sprite = sprite;
		icon.SetActive(sprite != null);
		lbAmount.GetComponent<TextMeshProUGUI>().text = amount;
		lbPrice.GetComponent<TextMeshProUGUI>().text = price;
		selectionFrame.SetActive(isSelected && si != null);
	}

	// Called by the cell's Button.
	public void OnBtnClick()
	{
		if (OnClick != null)
			OnClick(this);
	}
}
