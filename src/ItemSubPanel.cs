using UnityEngine;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// Info sub-panel beside the quick item panel: a grid of the inventory's items and, under it, the
/// description of the clicked one. Swings open and shut about the Y axis; closed, it destroys
/// itself.
/// </summary>
public class ItemSubPanel : MonoBehaviour
{
	// The quick panel this one opens beside.
	public GameObject parentMainPanel;

	public GameObject panelItemPrefab;
	// TextMeshProUGUI for the clicked item's description.
	public GameObject infoText;

	private int columns;
	private GameObject parentCanvas;
	private Vector2 panelSize;
	private Vector2 cellSize;
	private Vector2 itemSize;

	private List<GameObject> cells = new List<GameObject>();
	private int selectedItem;

	private bool isOpening;
	private bool isClosing;
	// 0 edge-on (hidden) .. 1 facing the viewer.
	private float openStep;
	private float openingTime = 0.3f;
	private float closingTime = 0.15f;

	/// <summary>
	/// Sizes are in virtual pixels of parentCanvas's VirtualPixelCanvas: columns cells across, as
	/// tall as the main panel, and the description in a row under it.
	/// </summary>
	public void DrawPanel(int columns, GameObject parentCanvas, Vector2 panelSize, Vector2 cellSize, Vector2 itemSize)
	{
		this.columns = columns;
		this.parentCanvas = parentCanvas;
		this.panelSize = panelSize;
		this.cellSize = cellSize;
		this.itemSize = itemSize;

		foreach (GameObject cell in cells)
		{
			Destroy(cell);
		}
		cells.Clear();

		VirtualPixelCanvas vpc = parentCanvas.GetComponent<VirtualPixelCanvas>();
		Rect mainRect = vpc.getPixelCoords(parentMainPanel);
		float left = mainRect.x + mainRect.width;
		float bottom = mainRect.y;
		vpc.setElementRelativePosition(gameObject, new Vector2(left, bottom), new Vector2(columns * cellSize.x, panelSize.y));
		vpc.setElementRelativePosition(infoText, new Vector2(left, bottom - cellSize.y), new Vector2(columns * cellSize.x, cellSize.y));

		int rows = Mathf.Max(1, Mathf.FloorToInt(panelSize.y / cellSize.y));
		List<int> itemIds = GameControl.control.playerData.inventory.getEquipment(rows * columns);
		if (!itemIds.Contains(selectedItem))
			selectedItem = 0;

		for (int i = 0; i < rows * columns; i++)
		{
			int itemId = i < itemIds.Count ? itemIds[i] : 0;
			// Row 0 is the top one; y grows upward.
			Vector2 center = new Vector2(left + cellSize.x * (i % columns) + cellSize.x / 2,
			                             bottom + panelSize.y - cellSize.y * (i / columns) - cellSize.y / 2);
			GameObject cell = Instantiate(panelItemPrefab, transform);
			PanelItemController pic = cell.GetComponent<PanelItemController>();
			pic.isSelected = itemId > 0 && itemId == selectedItem;
			pic.SetData(itemId, center, itemSize, parentCanvas, PanelItemController.PlaceType.Inventory);
			pic.OnClick += OnItemClick;
			cells.Add(cell);
		}

		infoText.GetComponent<TextMeshProUGUI>().text = describe(GameControl.control.playerData.inventory.getItemData(selectedItem));
	}

	public void RefreshSubPanel()
	{
		DrawPanel(columns, parentCanvas, panelSize, cellSize, itemSize);
	}

	// A click selects an item and shows its details; a click on the selected item uses it, as the main panel's cells do.
	public void OnItemClick(PanelItemController item)
	{
		if (item.itemId <= 0)
			return;
		if (item.itemId == selectedItem)
			parentMainPanel.GetComponent<EquipmentPanelController>().FastPanelItemClick(item);
		else
		{
			selectedItem = item.itemId;
			RefreshSubPanel();
		}
	}

	public void startOpen()
	{
		isOpening = true;
		isClosing = false;
		openStep = 0f;
		transform.localRotation = Quaternion.AngleAxis(90f, Vector3.up);
	}

	public void startClose()
	{
		isOpening = false;
		isClosing = true;
	}

	void Update()
	{
		if (isOpening)
		{
			openStep = Mathf.Clamp01(openStep + Time.deltaTime / openingTime);
			transform.localRotation = Quaternion.AngleAxis((1f - openStep) * 90f, Vector3.up);
			if (openStep >= 1f)
				isOpening = false;
		}
		if (isClosing)
		{
			openStep = Mathf.Clamp01(openStep - Time.deltaTime / closingTime);
			transform.localRotation = Quaternion.AngleAxis((1f - openStep) * 90f, Vector3.up);
			if (openStep <= 0f)
			{
				isClosing = false;
				Destroy(gameObject);
			}
		}
	}

	// Name, type, upgrade level and properties, as the store's detail pane shows them.
	private string describe(InvItem ii)
	{
		if (ii == null)
			return string.Empty;
		LibItem li = ii.getLibItem();
		string s = li.getLocalizedName() + " (" + li.getLocalizedType() + ")";
		if (ii.is_upgradable && ii.upgradeLevel > 0)
			s += " +" + ii.upgradeLevel;
		Dictionary<InvItemProperty, float> props = ii.con.GetItemProperties();
		foreach (InvItemProperty prop in props.Keys)
		{
			s += "\n" + InvItemController.Translate(prop) + ": " + string.Format("{0:D}", Mathf.FloorToInt(props[prop]));
		}
		return s;
	}
}
