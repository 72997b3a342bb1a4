/*
 * Builds a vertical fast panel of item cells from the player's inventory and opens or closes an
 * item info subpanel beside it. setElements clears the panel's children and derives square cell
 * and item sizes from a fixed panel height. It then places the panel on the virtual pixel canvas
 * and instantiates one cell per slot. A click on a cell passes the item to the main scene's action
 * handler, then rebuilds the panel and refreshes any open subpanel. The info subpanel is created
 * on demand under parentSubPanel and tracked in infoSubpanel, together with the isInfoPanelShown
 * toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentPanelController : MonoBehaviour
{
	
	public GameObject 		parentCanvas;
	
	public GameObject 		panelItemPrefab;
	public GameObject 		itemsSubPanelPrefab;
	
	/// <summary>
	/// Cells created by the latest setElements, in slot order; cleared on each rebuild.
	/// </summary>
	private List<GameObject>    itemsObjects;
	public GameObject 			parentSubPanel;
	
	private Rect 				mainPanelRect;

	private Vector2				panelOffset = new Vector2(0, 0);
	private float				panelHeight = 400;
	private float				panelWidth = 1.0f;
	private int					maxItems = 4;
	private float				panelCellWidth = 1.0f;
	private float				panelCellHeight = 1.0f;
	private float				itemWidth = 64;
	private float				itemHeight = 64;

	private bool				isInfoPanelShown = false;
	private GameObject			infoSubpanel = null;
	
	void Awake()
	{
		itemsObjects = new List<GameObject>();
	}

	void OnDestroy()
	{
	}

	public bool isPanelOpen()
	{
		// Reports only on the info subpanel; a destroyed or never-created subpanel compares equal
		// to null under Unity's object rules.
		if (infoSubpanel != null && infoSubpanel.activeSelf) {
			return true;
		}

		return false;
	}

	// Use this for initialization
	void Start ()
	{ 
		hideSubpanels();
		setElements();

	}

	private void removeElements()	{
		GameControl.control.removeChildObjects(gameObject);
	}
	

	private void setElements()
	{
		removeElements();
		itemsObjects.Clear();

		RectTransform rt = GetComponent<RectTransform>();
		
		// Cells are square and stacked: with height 400 and 4 items, each cell is 100 by 100, the
		// panel is 100 wide and each item is 64 by 64.
		panelCellHeight = panelHeight / maxItems;
		panelCellWidth = panelCellHeight;
		panelWidth = panelCellWidth;
		itemWidth = (panelCellWidth * 0.64f);
		itemHeight = (panelCellHeight * 0.64f);
	
		VirtualPixelCanvas vpc = parentCanvas.GetComponent<VirtualPixelCanvas>(); 
		vpc.setElementRelativePosition(gameObject, new Vector2(0, 0), new Vector2(panelWidth, panelHeight));
		
		List<int> itemIds = GameControl.control.playerData.inventory.getPanel(maxItems);
		
		for (int ii = 0; ii < maxItems; ii++) { 
			// Slots beyond the ids returned by the inventory get id 0.
			int itemId = (ii < itemIds.Count) ? itemIds[ii] : 0;
			// Centers step down from half a cell: 50, 150, 250 and 350 for the default sizes.
			GameObject panelItem = showPanelItem(rt, new Vector2(panelCellWidth / 2, ii * panelCellHeight + panelCellHeight / 2), 
                                                        new Vector2(itemWidth, itemHeight), itemId);
			itemsObjects.Add(panelItem);
		}
	}

	private void RefreshPanel()
	{
		setElements();
	}
	
	public GameObject showPanelItem(RectTransform parent, Vector2 center, Vector2 size, int itemId)
	{
		// create item instance
		GameObject goa = Instantiate(panelItemPrefab, center, Quaternion.identity);
        goa.GetComponent<RectTransform>().SetParent(parent);
		
		PanelItemController npc = goa.GetComponent<PanelItemController>();
		
		npc.SetData(itemId, center, size, parentCanvas, PanelItemController.PlaceType.Panel);
		
		// set callback events
		npc.OnClick += FastPanelItemClick;
		
		return goa;
	}
	
	public void FastPanelItemClick(PanelItemController item)
	{
		int itemId = item.itemId;

		Camera.main.GetComponent<MainScene>().activeItemActionClick(itemId, item.gameObject);
		// The action may change the inventory, so the cells are rebuilt after it.
		RefreshAllPanels();
	}

	public void RefreshAllPanels()
	{
		RefreshPanel();
		
		// refresh subpanel
		if (infoSubpanel != null) {
			infoSubpanel.GetComponent<ItemSubPanel>().RefreshSubPanel();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	private void closeSubpanels()
	{
		if (infoSubpanel != null) {
			infoSubpanel.GetComponent<ItemSubPanel>().startClose();
		}
	}
	
	private void hideSubpanels()
	{
		GameControl.control.removeChildObjects(parentSubPanel);
	}
	
	public void Btn_OpenInfoPanel()
	{
		// The flag, not whether the subpanel exists, decides whether a click closes or opens it.
		if (isInfoPanelShown) {
            if (infoSubpanel != null)
            {
                infoSubpanel.GetComponent<ItemSubPanel>().startClose();
            }
            isInfoPanelShown = false;
		}
		else {
			closeSubpanels();
			createLibraryPanel();
			isInfoPanelShown = true;
		}

	}
	

	
	private void onSwipe(SwipeInfo si)
	{
	}
	
	private void createLibraryPanel()
	{
        RectTransform rt = parentSubPanel.GetComponent<RectTransform>();
		GameObject parentItem = Instantiate(itemsSubPanelPrefab, Vector3.zero, Quaternion.identity);
        parentItem.GetComponent<RectTransform>().SetParent(rt);
		parentItem.GetComponent<ItemSubPanel>().parentMainPanel = gameObject;
		
		parentItem.GetComponent<ItemSubPanel>().DrawPanel(3, parentCanvas, 
                                                          new Vector2(panelWidth, panelHeight), 
                                                          new Vector2(panelCellWidth, panelCellHeight), 
                                                          new Vector2(itemWidth, itemHeight));
		parentItem.GetComponent<ItemSubPanel>().startOpen();
		infoSubpanel = parentItem;
		parentItem.SetActive(true);
	}
	

	
	private void onLongTap(Tap tap)
	{
	}
	
	private void onShortTap(Tap tap)
	{
	}
	

	

}
