/*
 * Runs a two-tab store panel in Unity. Tab 0 lists buyable store items and tab 1 lists the
 * player's inventory for selling. RedrawItemsContainer rebuilds the whole view each time: it
 * clears itemsFrame, lays out the grid, arrows, page label and action button in virtual pixels
 * from the VirtualPixelCanvas on itemsContainer, creates one page of cells, and fills the detail
 * texts for the selected item. Each tab keeps its own page and selection fields, and every click
 * handler changes those fields and then redraws. Start subscribes the redraw to the canvas's
 * OnResize event, and OnDestroy removes that subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameStoreControlPanel : MonoBehaviour {
	/// <summary>
	/// Grid pitch in virtual pixels. Each cell's content is drawn at itemSizeInternal (64) square,
	/// which leaves a margin inside the 80-pixel pitch.
	/// </summary>
	private float itemSize = 80;
	private float itemSizeInternal = 64;
	private float arrowWidth = 80;
	private float arrowHeight = 80;
	private float buttonWidth = 160;
	private float buttonHeight = 40;
	/// <summary>
	/// The row count is fixed, while the column count is recomputed on every redraw into
	/// maxItemsInRow.
	/// </summary>
	private int nRows = 3;

	public GameObject parentCanvas;

	public GameObject itemsContainer;

	public GameObject[] panelTexts;
	
	public GameObject itemsFrame;
	public GameObject arrowUp;
	public GameObject arrowDown;
	public GameObject currentPageText;
	public GameObject itemCountText;
	public GameObject itemCost;
	public GameObject buttonBuy;
	public GameObject buttonSell;

	public GameObject panelItemPrefab;
	public GameObject storeItemPrefab;

	/// <summary>
	/// Every handler plays this sound through GetComponent, so the object must carry an
	/// AudioSource.
	/// </summary>
	public GameObject btnClickSound;

	/// <summary>
	/// Detail texts for the selected item: name, type in parentheses, "+level" (filled only on the
	/// sale tab), up to two properties and weight.
	/// </summary>
	public GameObject swHeader;
	public GameObject swType;
	public GameObject swLevel;
	public GameObject swValue1;
	public GameObject swValue2;
	public GameObject swWeight;

	/// <summary>
	/// 0 means the buy tab and 1 the sale tab. Any other value makes RedrawItemsContainer only
	/// clear the grid and position the shared elements.
	/// </summary>
	private int currentTab;
	private int itemsOnPage;
	private int maxItemsInRow;

	// paging for shop tab
	private int currentPage_0;
	/// <summary>
	/// Recomputed on each buy-tab redraw; arrowDownBtn uses it as the upper bound for paging.
	/// </summary>
	private int totalPages_0;
	/// <summary>
	/// Store item id of the selected cell, or 0 for none. Only values above 0 count as a selection,
	/// and ResetPagers leaves this field alone.
	/// </summary>
	private int selectedItem_0;

	// paging for sale tab
	private int currentPage_1;
	private int totalPages_1;
	/// <summary>
	/// Inventory item id selected on the sale tab, or 0 for none. It is cleared when a sale leaves
	/// no data for that id.
	/// </summary>
	private int selectedItem_1;
	
	// Use this for initialization
	void Start () {
		// Correct texts, that describe currencies formats
		GameControl.control.FillTextTemplates (panelTexts);
		
		// The column count depends on vPixelWidth, so every canvas resize triggers a full redraw.
		itemsContainer.GetComponent<VirtualPixelCanvas> ().OnResize += RedrawItemsContainer;
		RedrawItemsContainer ();
	}
	
	public void ShowPanel() {
		// The tab and pages are set before drawing, and the panel is activated only after the
		// draw. Selections carry over from the previous showing.
		SetCurrentTab (0);
		ResetPagers ();
		
		Redraw ();
		
		this.gameObject.SetActive (true);
	}

	public void SetCurrentTab(int tabId) {
		currentTab = tabId;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDestroy() {
		itemsContainer.GetComponent<VirtualPixelCanvas> ().OnResize -= RedrawItemsContainer;
	}


	/// <summary>
	/// Only the page indexes are reset; totalPages and selections keep their values until the next
	/// redraw or click.
	/// </summary>
	public void ResetPagers() {
		currentPage_0 = 0;
		currentPage_1 = 0;
	}
	
	public void Redraw() {
		RedrawItemsContainer ();
	}



	/// <summary>
	/// Rebuilds the panel for currentTab from scratch. Paging, tab and selection handlers all call
	/// this method after changing state, so everything shown is derived from the fields at call
	/// time.
	/// </summary>
	private void RedrawItemsContainer() {
		// Old cells are destroyed first so repeated redraws do not stack instances. Both action
		// buttons are hidden, and only the active tab re-shows its own button when an item is
		// selected.
		GameControl.control.removeChildObjects (itemsFrame);
		
		buttonBuy.SetActive (false);
		buttonSell.SetActive (false);
		
		string storeHeader = GameControl.control.ReplaceTags ("[[GameStorePanel.Header]]");
		Camera.main.GetComponent<SelectLevelController> ().setHeaderText ("<color=#ff812e>" + storeHeader + "</color>");
		
		VirtualPixelCanvas vpc = itemsContainer.GetComponent<VirtualPixelCanvas> ();
		
		Vector2 vpcSize = new Vector2 (vpc.vPixelWidth, vpc.vPixelHeight);
		
		// Columns are whatever fits beside the arrow column. For example, width 500 gives (500 -
		// 80) / 80 = 5.25, which floors to 5 columns and 15 cells per page.
		maxItemsInRow = Mathf.FloorToInt ((vpcSize.x - arrowWidth) / itemSize);
		
		float itemsWidth = itemSize * maxItemsInRow + arrowWidth;
		// Centers the grid plus arrow column horizontally: width 500 gives itemsWidth 480 and
		// itemsLeft 10.
		float itemsLeft = (vpcSize.x - itemsWidth) / 2;
		
		// The grid starts at y 55, above the 40-pixel button row at y 0. arrowDown sits at the
		// grid's base and arrowUp at its top, so y grows upward in this layout.
		vpc.setElementRelativePosition (itemsFrame,
		                                new Vector2 (itemsLeft, 55),
		                                new Vector2 (itemSize * maxItemsInRow,
		             				             itemSize * nRows));
		
		vpc.setElementRelativePosition (itemCountText,
		                                new Vector2 (itemsLeft, 55 + itemSize * nRows),
		                                new Vector2 (itemSize * maxItemsInRow, 30));
		
		vpc.setElementRelativePosition (arrowUp,
		                                new Vector2 (itemsLeft + itemSize * maxItemsInRow,
		            		                         55 + itemSize * nRows - arrowHeight),
		                                new Vector2 (arrowWidth, arrowHeight));
		
		vpc.setElementRelativePosition (arrowDown,
		                                new Vector2 (itemsLeft + itemSize * maxItemsInRow,
		            		                         55),
		                                new Vector2 (arrowWidth, arrowHeight));
		
		// The page label fills the arrow column between the two arrows: 3 × 80 − 2 × 80 = 80
		// pixels tall.
		vpc.setElementRelativePosition (currentPageText,
		                                new Vector2 (itemsLeft + itemSize * maxItemsInRow,
		            		                         55 + arrowHeight),
		                                new Vector2 (arrowWidth, itemSize * nRows - 2 * arrowHeight));
		
		if (currentTab == 0) {
			// The button width is capped at half the grid width (5 columns gives min(160, 200) =
			// 160) and right-aligned to the grid's right edge.
			float btnBuyWidth = Mathf.Min (buttonWidth, itemSize * maxItemsInRow / 2);
			vpc.setElementRelativePosition (buttonBuy,
			                                new Vector2 (itemsLeft + itemSize * maxItemsInRow - btnBuyWidth,
		    		                                0),
		    		                                new Vector2 (btnBuyWidth, buttonHeight));

			if (selectedItem_0 > 0)
				buttonBuy.SetActive(true);


			// Pages are cut from the dictionary's key enumeration order by a running index, so
			// cell order follows that order.
			Dictionary<int, StoreItem> currentItems = GameControl.control.items_library.getBuyableItems ();
			int nStoreItems = currentItems.Count;

			itemCountText.GetComponent<Text>().text = GameControl.control.ReplaceTags ("[[GameStorePanel.YouCanBuy]]");


			int currentIndex = 0;
			
			itemsOnPage = maxItemsInRow * nRows;
			
			// Index of the first key shown, e.g. page 1 at 15 per page starts at index 15.
			int startFromItem = itemsOnPage * currentPage_0;
			
			int curX = 0;
			int curY = 0;
			Transform itemTransform = itemsFrame.transform;
			Vector3 storeItemPosition = new Vector3(0, 0, 0);
			
			int nCreatedItems = 0;

			
			// Cells for this page: 16 items on page 1 give min(16 − 15, 15) = 1.
			int totalObjectsToCreate = Mathf.Min (nStoreItems - startFromItem, itemsOnPage);
			// Here nStoreItems equals currentItems.Count, so this is just ceil(count /
			// itemsOnPage): 16 items at 15 per page give 2 pages. An empty store gives 0, and the
			// label then reads "1/0".
			totalPages_0 = Mathf.CeilToInt ((float)Mathf.Max (nStoreItems, currentItems.Count) / (float)itemsOnPage);
			
			foreach(int storeItemId in currentItems.Keys) {
				// Only keys whose running index falls in [start, start + itemsOnPage) become
				// cells; the others just advance the counter.
				if (currentIndex >= startFromItem && currentIndex < startFromItem + itemsOnPage) {
					GameObject storeItemObject = Instantiate (storeItemPrefab, storeItemPosition, Quaternion.identity, itemTransform);
					storeItemObject.GetComponent<StoreItemController>().isSelected = selectedItem_0 > 0 && selectedItem_0 == storeItemId;
					// Cell center: x = itemsLeft + 80·curX + 40, y = 55 + 80·(2 − curY) + 40. The
					// first row (curY 0) lands at y 255 and the third at y 95.
					storeItemObject.GetComponent<StoreItemController>().SetData (storeItemId, new Vector2 (itemsLeft + itemSize * curX + itemSize/2, 
				                                                       		                        55 + itemSize * (nRows - 1 - curY) + itemSize/2), 
						                                            		    new Vector2 (itemSizeInternal, itemSizeInternal),
							                                            		itemsContainer);
					
					// Each fresh instance gets its own handler; the instances from the previous
					// draw were destroyed at the top of this method.
					storeItemObject.GetComponent<StoreItemController> ().OnClick += OnItemClickBuy;
					
					curX++;
					// Wraps to the next row after maxItemsInRow cells.
					if (curX >= maxItemsInRow) {
						curX = 0;
						curY++;
					}
					
					nCreatedItems++;
				}
				
				currentIndex++;
			}
			
			// Создаем пустышку на сколько-то шагов вперед
			for (; nCreatedItems < totalObjectsToCreate; nCreatedItems++) {
				GameObject storeItemObject = Instantiate (storeItemPrefab, storeItemPosition, Quaternion.identity, itemTransform);
				storeItemObject.GetComponent<StoreItemController>().SetData (0, new Vector2 (itemsLeft + itemSize * curX + itemSize/2, 
				                                                      		                 55 + itemSize * (nRows - 1 - curY) + itemSize/2), 
				                           		                     		new Vector2 (itemSizeInternal, itemSizeInternal),
				                             		                   		itemsContainer);
				
				curX++;
				if (curX >= maxItemsInRow) {
					curX = 0;
					curY++;
				}
			}
			
			
			currentPageText.GetComponent<Text> ().text = "" + (currentPage_0 + 1) + "/" + totalPages_0;
			
			// With no selection, every detail text is blanked.
			if (selectedItem_0 <= 0) {

				swHeader.GetComponent<Text> ().text = "";
				swType.GetComponent<Text> ().text = "";
				swLevel.GetComponent<Text> ().text = "";
				swValue1.GetComponent<Text> ().text = "";
				swValue2.GetComponent<Text> ().text = "";
				swWeight.GetComponent<Text> ().text = "";
				itemCost.GetComponent<Text> ().text = "";

			} else {
				// A temporary InvItem is built from the store entry's libIdent at upgrade 0, so
				// the library name, type and properties can be read the same way as on the sale
				// tab. swLevel stays empty here.
				StoreItem currentItem = GameControl.control.items_library.getStoreItem (selectedItem_0);

				InvItem iItm = new InvItem ();
			    iItm.libIdent = currentItem.libIdent;
			    iItm.toggledOn = false;
			    iItm.upgradeLevel = 0;

				swHeader.GetComponent<Text> ().text = iItm.getLibItem ().getLocalizedName ();
				swType.GetComponent<Text> ().text = "(" + iItm.getLibItem ().getLocalizedType () + ")";
				swLevel.GetComponent<Text> ().text = "";
				// The price is floored and printed without decimals: 12.7 becomes "$ 12".
				// OnBuyItemAction applies the same floor.
				itemCost.GetComponent<Text> ().text = "$ " + string.Format ("{0:F0}", Mathf.Floor (currentItem.getPrice ()));
				
				InvItemController ic = iItm.con;
				if (ic != null) {
					Dictionary<InvItemProperty, float> props = ic.GetItemProperties ();

					// −1 marks "no weight". The weight entry is removed from props so the property
					// loop below cannot pick it a second time.
					float weight = -1;

					if (props.ContainsKey (InvItemProperty.Weight)) {
						weight = props [InvItemProperty.Weight];
						props.Remove (InvItemProperty.Weight);
					}
					if (weight >= 0) {
						swWeight.GetComponent<Text> ().text = GameControl.control.ReplaceTags (
							InvItemController.Translate (InvItemProperty.Weight)) + ": <color=#fff>" + string.Format ("{0:D}", Mathf.FloorToInt (weight)) + "</color>";
					} else {
						swWeight.GetComponent<Text> ().text = "";
					}

					swValue1.GetComponent<Text> ().text = "";
					swValue2.GetComponent<Text> ().text = "";

					// Only the first two remaining keys, in dictionary enumeration order, fill
					// swValue1 and swValue2; any others are not shown.
					int propsCount = 0;
					int maxCount = 2;

					foreach(InvItemProperty prop in props.Keys) {
						if (propsCount < maxCount) {
							propsCount++;

							if (propsCount == 1) {
								swValue1.GetComponent<Text> ().text = GameControl.control.ReplaceTags (
									InvItemController.Translate (prop)) + ": <color=#fff>" + string.Format ("{0:D}", Mathf.FloorToInt (props [prop])) + "</color>";
							}
							if (propsCount == 2) {
								swValue2.GetComponent<Text> ().text = GameControl.control.ReplaceTags (
									InvItemController.Translate (prop)) + ": <color=#fff>" + string.Format ("{0:D}", Mathf.FloorToInt (props [prop])) + "</color>";
							}
						}
					}



				}
			}
		} else if (currentTab == 1) {


			float btnSellWidth = Mathf.Min (buttonWidth, itemSize * maxItemsInRow / 2);
			vpc.setElementRelativePosition (buttonSell,
			                                new Vector2 (itemsLeft + itemSize * maxItemsInRow - btnSellWidth,
			    		                                0),
			    		                     new Vector2 (btnSellWidth, buttonHeight));

			if (selectedItem_1 > 0)
				buttonSell.SetActive(true);
			
			Dictionary<int, InvItem> playerItems = GameControl.control.playerData.inventory.getAllItems ();
			// On this tab the inventory capacity, not the item count, sizes the padding cells.
			int inventoryCapacity = GameControl.control.playerData.inventory.capacity;

			itemCountText.GetComponent<Text>().text = GameControl.control.ReplaceTags ("[[GameStorePanel.YouCanSell]]");

			
			int currentIndex = 0;
			
			itemsOnPage = maxItemsInRow * nRows;
			
			int startFromItem = itemsOnPage * currentPage_1;
			
			int curX = 0;
			int curY = 0;
			Transform itemTransform = itemsFrame.transform;
			Vector3 storeItemPosition = new Vector3(0, 0, 0);
			
			int nCreatedItems = 0;
			
			// Pads each page up to capacity. With capacity 20, 15 per page and 4 items, page 0
			// gives min(20, 15) = 15 cells (4 items and 11 empty); page 1 gives min(5, 15) = 5.
			int totalObjectsToCreate = Mathf.Min (inventoryCapacity - startFromItem, itemsOnPage);
			// Pages come from the larger of capacity and item count: capacity 20 at 15 per page
			// gives 2.
			totalPages_1 = Mathf.CeilToInt ((float)Mathf.Max (inventoryCapacity, playerItems.Count) / (float)itemsOnPage);
			
			foreach(int itemId in playerItems.Keys) {
				if (currentIndex >= startFromItem && currentIndex < startFromItem + itemsOnPage) {
					GameObject storeItemObject = Instantiate (panelItemPrefab, storeItemPosition, Quaternion.identity, itemTransform);
					// isSelected is set before SetData, as on the buy tab.
					storeItemObject.GetComponent<PanelItemController>().isSelected = selectedItem_1 > 0 && selectedItem_1 == itemId;
					storeItemObject.GetComponent<PanelItemController>().SetData (itemId, new Vector2 (itemsLeft + itemSize * curX + itemSize/2, 
				                                                       		                        55 + itemSize * (nRows - 1 - curY) + itemSize/2), 
						                                            		    new Vector2 (itemSizeInternal, itemSizeInternal),
							                                            		itemsContainer,
						                                                        PanelItemController.PlaceType.Inventory);
					
					storeItemObject.GetComponent<PanelItemController> ().OnClick += OnItemClickSale;
					
					curX++;
					if (curX >= maxItemsInRow) {
						curX = 0;
						curY++;
					}
					
					nCreatedItems++;
				}
				
				currentIndex++;
			}
			
			// Создаем пустышку на сколько-то шагов вперед
			for (; nCreatedItems < totalObjectsToCreate; nCreatedItems++) {
				// Empty slots get id 0 and no OnClick handler, so they show as empty cells that
				// cannot be selected.
				GameObject storeItemObject = Instantiate (panelItemPrefab, storeItemPosition, Quaternion.identity, itemTransform);
				storeItemObject.GetComponent<PanelItemController>().SetData (0, new Vector2 (itemsLeft + itemSize * curX + itemSize/2, 
				                                                     		                 55 + itemSize * (nRows - 1 - curY) + itemSize/2), 
				                           		                     		new Vector2 (itemSizeInternal, itemSizeInternal),
				                             		                   		itemsContainer,
				                                                    		PanelItemController.PlaceType.Inventory);
				
				curX++;
				if (curX >= maxItemsInRow) {
					curX = 0;
					curY++;
				}
			}
			
			
			
			currentPageText.GetComponent<Text> ().text = "" + (currentPage_1 + 1) + "/" + totalPages_1;
			
			
			if (selectedItem_1 <= 0) {
			
				swHeader.GetComponent<Text> ().text = "";
				swType.GetComponent<Text> ().text = "";
				swLevel.GetComponent<Text> ().text = "";
				swValue1.GetComponent<Text> ().text = "";
				swValue2.GetComponent<Text> ().text = "";
				swWeight.GetComponent<Text> ().text = "";
				itemCost.GetComponent<Text> ().text = "";

			} else {
				InvItem iItm = GameControl.control.playerData.inventory.getItemData (selectedItem_1);

				swHeader.GetComponent<Text> ().text = iItm.getLibItem ().getLocalizedName ();
				swType.GetComponent<Text> ().text = "(" + iItm.getLibItem ().getLocalizedType () + ")";
				// The level is shown only for upgradable items above level 0, for example "+2".
				if (iItm.upgradeLevel > 0 && iItm.is_upgradable) {
					swLevel.GetComponent<Text> ().text = "+" + iItm.upgradeLevel;
				} else {
					swLevel.GetComponent<Text> ().text = "";
				}

				// The sell price is half the library cost, floored: cost 25 gives 12.5, shown as
				// "$ 12". OnSellItemAction uses the same formula.
				itemCost.GetComponent<Text> ().text = "$ " + string.Format ("{0:F0}", Mathf.Floor(iItm.getLibItem().cost / 2f));
				
				InvItemController ic = iItm.con;
				if (ic != null) {
					Dictionary<InvItemProperty, float> props = ic.GetItemProperties ();

					float weight = -1;

					if (props.ContainsKey (InvItemProperty.Weight)) {
						weight = props [InvItemProperty.Weight];
						props.Remove (InvItemProperty.Weight);
					}
					if (weight >= 0) {
						swWeight.GetComponent<Text> ().text = GameControl.control.ReplaceTags (
							InvItemController.Translate (InvItemProperty.Weight)) + ": <color=#fff>" + string.Format ("{0:D}", Mathf.FloorToInt (weight)) + "</color>";
					} else {
						swWeight.GetComponent<Text> ().text = "";
					}

					swValue1.GetComponent<Text> ().text = "";
					swValue2.GetComponent<Text> ().text = "";

					int propsCount = 0;
					int maxCount = 2;
					
					foreach(InvItemProperty prop in props.Keys) {
						if (propsCount < maxCount) {
							propsCount++;
							
							if (propsCount == 1) {
								swValue1.GetComponent<Text> ().text = GameControl.control.ReplaceTags (
									InvItemController.Translate (prop)) + ": <color=#fff>" + string.Format ("{0:D}", Mathf.FloorToInt (props [prop])) + "</color>";
							}
							if (propsCount == 2) {
								swValue2.GetComponent<Text> ().text = GameControl.control.ReplaceTags (
									InvItemController.Translate (prop)) + ": <color=#fff>" + string.Format ("{0:D}", Mathf.FloorToInt (props [prop])) + "</color>";
							}
						}
					}
					
					
					
				}
			}
		} else {
		}
	}
	
	/// <summary>
	/// Moves to the previous page of the active tab. On page 0 nothing happens, including no sound.
	/// </summary>
	public void arrowUpBtn() {
		if (currentTab == 0) {
			if (currentPage_0 > 0) {
				btnClickSound.GetComponent<AudioSource> ().Play ();
				
				currentPage_0--;
				RedrawItemsContainer ();
			}
		} else if (currentTab == 1) {
			if (currentPage_1 > 0) {
				btnClickSound.GetComponent<AudioSource> ().Play ();
				
				currentPage_1--;
				RedrawItemsContainer ();
			}
		}
	}

	public void arrowDownBtn() {
		if (currentTab == 0) {
			// Bound comes from the last redraw. With 0 pages, 0 < −1 is false, so the page stays
			// put.
			if (currentPage_0 < totalPages_0 - 1) {
				btnClickSound.GetComponent<AudioSource> ().Play ();
				
				currentPage_0++;
				RedrawItemsContainer ();
				}
			} else if (currentTab == 1) {
			if (currentPage_1 < totalPages_1 - 1) {
				btnClickSound.GetComponent<AudioSource> ().Play ();
				
				currentPage_1++;
				RedrawItemsContainer ();
				}
			}
	}

	/// <summary>
	/// Toggles the sale selection: clicking the selected item clears it, and clicking another
	/// replaces it. An id of 0 is ignored silently.
	/// </summary>
	public void OnItemClickSale(PanelItemController panelItem) {
		if (panelItem.itemId > 0) {
			btnClickSound.GetComponent<AudioSource> ().Play ();
			
			if (panelItem.itemId == selectedItem_1) {
				selectedItem_1 = 0;
			} else {
				selectedItem_1 = panelItem.itemId;
			}
			
			RedrawItemsContainer ();
		}
	}

	public void OnItemClickBuy(StoreItemController storeItem) {
		// Same toggle for the buy tab, keyed by store item id.
		if (storeItem.itemId > 0) {
			btnClickSound.GetComponent<AudioSource> ().Play ();
			
			if (storeItem.itemId == selectedItem_0) {
				selectedItem_0 = 0;
			} else {
				selectedItem_0 = storeItem.itemId;
			}
			
			RedrawItemsContainer ();
		}
	}

	public void OnBuyTabClick() {
		btnClickSound.GetComponent<AudioSource> ().Play ();
		
		// Switching tabs keeps each tab's page and selection as they were.
		SetCurrentTab (0);
		Redraw ();
	}
	
	public void OnSaleTabClick() {
		btnClickSound.GetComponent<AudioSource> ().Play ();

		SetCurrentTab (1);
		Redraw ();
	}


	/// <summary>
	/// Order matters: inventory room is checked first, then money, and only then is the item added
	/// and the price deducted. If there is no room, only the click sound plays; if money is short,
	/// canNotPay is called. The selection is kept, so the same item can be bought again.
	/// </summary>
	public void OnBuyItemAction() {
		if (currentTab == 0) {
			if (selectedItem_0 > 0) {
				btnClickSound.GetComponent<AudioSource> ().Play ();
				
				StoreItem si = GameControl.control.items_library.getStoreItem (selectedItem_0);
				// The price is floored here as in the displayed cost, so the amount charged
				// matches the label.
				float itemPrice = Mathf.Floor (si.getPrice ());

				if (GameControl.control.playerData.inventory.isCanAdd (si.libIdent, si.num, InvItemPlace.Inventory)) {
					if (GameControl.control.playerData.money >= itemPrice) {
						GameControl.control.playerData.inventory.AddItem (si.libIdent, si.num, InvItemPlace.Inventory);
						Camera.main.GetComponent<SelectLevelController>().addMoney(-itemPrice);
						Redraw ();
					} else {
						Camera.main.GetComponent<SelectLevelController>().canNotPay();
					}
				} else {
				}
			}
		}
	}

	public void OnSellItemAction() {
		if (currentTab == 1) {
			if (selectedItem_1 > 0) {
				btnClickSound.GetComponent<AudioSource> ().Play ();
				
				InvItem invItem = GameControl.control.playerData.inventory.getItemData (selectedItem_1);
				if (invItem != null) {
					// The price is taken before DecreaseItemAmount because the item's data may be
					// gone afterwards.
					float itemPrice = Mathf.Floor (invItem.getLibItem ().cost / 2f);
					
					if (GameControl.control.playerData.inventory.DecreaseItemAmount (selectedItem_1)) {
						// The id is re-read after the decrease: null means no data remains for it,
						// so the selection is dropped instead of pointing at a missing item.
						InvItem iItm = GameControl.control.playerData.inventory.getItemData (selectedItem_1);
						if (iItm == null) {
							selectedItem_1 = 0;
						}
						Camera.main.GetComponent<SelectLevelController>().addMoney(itemPrice);
						Redraw ();
					} else {
					}
				}
			}
		}
	}
}
