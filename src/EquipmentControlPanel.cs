/*
 * Runs a shop-style equipment panel with a buy tab (0, store items) and a sale tab (1, the
 * player's inventory). Each tab keeps its own page number and selected item id. Item clicks toggle
 * the selection and the arrows page within the tab's page count. The buy and sell actions move
 * items and money through the player inventory and SelectLevelController. Each successful change
 * ends with a redraw, which sets the header text through SelectLevelController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EquipmentControlPanel : MonoBehaviour
{
	private const float itemSize = 80f;

	private const float itemSizeInternal = 64f;

	private const float arrowWidth = 80f;

	private const float arrowHeight = 80f;

	private const float buttonWidth = 160f;

	private const float buttonHeight = 40f;

	private const int nRows = 3;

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

	public GameObject btnClickSound;

	public GameObject swHeader;

	public GameObject swType;

	public GameObject swLevel;

	public GameObject swValue1;

	public GameObject swValue2;

	public GameObject swWeight;

	/// <summary>
	/// 0 selects the buy fields (suffix _0) and 1 the sale fields (suffix _1); any other value
	/// makes the arrows and actions do nothing.
	/// </summary>
	private int currentTab;

	private int itemsOnPage = 0;

	private int maxItemsInRow = 0;

	private int currentPage_0;

	private int totalPages_0;

	/// <summary>
	/// Selected item ids use 0 for no selection; an id of 0 or below is never selected.
	/// </summary>
	private int selectedItem_0;

	private int currentPage_1;

	private int totalPages_1;

	private int selectedItem_1;

	private void Start()
	{
		RedrawItemsContainer();
	}

	public void ShowPanel()
	{
		Redraw();
		gameObject.SetActive(true);
	}

	public void SetCurrentTab(int tabId)
	{
		currentTab = tabId;
	}

	private void Update()
	{
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// Selections are kept; only the page numbers go back to the first page.
	/// </summary>
	public void ResetPagers()
	{
		currentPage_0 = 0;
		currentPage_1 = 0;
	}

	public void Redraw()
	{
		RedrawItemsContainer();
	}

	private void RedrawItemsContainer()
	{
		string str = GameControl.control.ReplaceTags("[[EquipmentPanel.Header]]");
		// The localized header is wrapped in a rich-text colour tag before being handed to the
		// level scene.
		Camera.main.GetComponent<SelectLevelController>().setHeaderText("<color=#ff812e>" + str + "</color>");
	}

	public void arrowUpBtn()
	{
		if (currentTab == 0)
		{
			if (currentPage_0 > 0)
			{
				btnClickSound.GetComponent<AudioSource>().Play();
				currentPage_0--;
				RedrawItemsContainer();
			}
		}
		else if (currentTab == 1 && currentPage_1 > 0)
		{
			btnClickSound.GetComponent<AudioSource>().Play();
			currentPage_1--;
			RedrawItemsContainer();
		}
	}

	public void arrowDownBtn()
	{
		if (currentTab == 0)
		{
			// Pages are zero-based, so the last valid page is totalPages_0 - 1; the click sound
			// plays only when the page actually moves.
			if (currentPage_0 < totalPages_0 - 1)
			{
				btnClickSound.GetComponent<AudioSource>().Play();
				currentPage_0++;
				RedrawItemsContainer();
			}
		}
		else if (currentTab == 1 && currentPage_1 < totalPages_1 - 1)
		{
			btnClickSound.GetComponent<AudioSource>().Play();
			currentPage_1++;
			RedrawItemsContainer();
		}
	}

	public void OnItemClickSale(PanelItemController panelItem)
	{
		if (panelItem.itemId > 0)
		{
			btnClickSound.GetComponent<AudioSource>().Play();
			// Clicking the already selected item again deselects it.
			if (panelItem.itemId == selectedItem_1)
			{
				selectedItem_1 = 0;
			}
			else
			{
				selectedItem_1 = panelItem.itemId;
			}
			RedrawItemsContainer();
		}
	}

	public void OnItemClickBuy(StoreItemController storeItem)
	{
		if (storeItem.itemId > 0)
		{
			btnClickSound.GetComponent<AudioSource>().Play();
			if (storeItem.itemId == selectedItem_0)
			{
				selectedItem_0 = 0;
			}
			else
			{
				selectedItem_0 = storeItem.itemId;
			}
			RedrawItemsContainer();
		}
	}

	public void OnBuyTabClick()
	{
		btnClickSound.GetComponent<AudioSource>().Play();
		SetCurrentTab(0);
		Redraw();
	}

	public void OnSaleTabClick()
	{
		btnClickSound.GetComponent<AudioSource>().Play();
		SetCurrentTab(1);
		Redraw();
	}

	public void OnBuyItemAction()
	{
		if (currentTab == 0 && selectedItem_0 > 0)
		{
			btnClickSound.GetComponent<AudioSource>().Play();
			StoreItem storeItem = GameControl.control.items_library.getStoreItem(selectedItem_0);
			// Prices are floored, so a price of 99.7 costs 99.
			float itemPrice = Mathf.Floor(storeItem.getPrice());
			// Capacity is checked before money, so a full inventory fails silently, with no charge
			// and no can-not-pay response.
			if (!GameControl.control.playerData.inventory.isCanAdd(storeItem.libIdent, storeItem.num, InvItemPlace.Inventory))
			{
				return;
			}
			if (GameControl.control.playerData.money >= itemPrice)
			{
				GameControl.control.playerData.inventory.AddItem(storeItem.libIdent, storeItem.num, InvItemPlace.Inventory);
				// The item is added before the money is taken, and both happen only when money
				// covers the floored price.
				Camera.main.GetComponent<SelectLevelController>().addMoney(-itemPrice);
				Redraw();
			}
			else
			{
				Camera.main.GetComponent<SelectLevelController>().canNotPay();
			}
		}
	}

	public void OnSellItemAction()
	{
		if (currentTab == 1 && selectedItem_1 > 0)
		{
			btnClickSound.GetComponent<AudioSource>().Play();
			InvItem itemData = GameControl.control.playerData.inventory.getItemData(selectedItem_1);
			if (itemData != null)
			{
				// The sale value is half the library cost, rounded down, so a cost of 25 pays 12.
				// It is read before the amount is decreased, while the item data still exists.
				float cost = Mathf.Floor(itemData.getLibItem().cost / 2f);
				// If the decrease fails, nothing is paid.
				if (!GameControl.control.playerData.inventory.DecreaseItemAmount(selectedItem_1))
				{
					return;
				}
				InvItem itemLeft = GameControl.control.playerData.inventory.getItemData(selectedItem_1);
				// When the last unit is sold the item no longer exists, so the selection is
				// cleared rather than left pointing at a missing id.
				if (itemLeft == null)
				{
					selectedItem_1 = 0;
				}
				Camera.main.GetComponent<SelectLevelController>().addMoney(cost);
				Redraw();
			}
		}
	}
}
