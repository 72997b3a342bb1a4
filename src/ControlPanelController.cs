/*
 * Runs an in-game HUD control panel made of a strip of four quick-use inventory slots and a
 * collapsible sub panel with five tabbed pages. The quick slots are rebuilt from the player
 * inventory on start, on every inventory change event and after each slot click. The sub panel
 * opens and closes with a flip around the Y axis. Update animates the flip from panelRotationStep,
 * a 0..1 progress value that the opening and closing flags move in opposite directions. The
 * mission page text is rebuilt as TextMeshPro rich text when the mission scenario raises its
 * task-changed event. That event is subscribed in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ControlPanelController : MonoBehaviour
{
	public GameObject btnOpenSubPanel;

	public GameObject btnCloseSubPanel;

	public GameObject fastPanel;

	public GameObject controlSubPanel;

	public GameObject fpItem0;

	public GameObject fpItem1;

	public GameObject fpItem2;

	public GameObject fpItem3;

	public GameObject panelItemPrefab;

	public GameObject pageCSPInfo;

	public GameObject pageCSPMission;

	public GameObject pageCSPMission_MissionText;

	public GameObject pageCSPEquipment;

	public GameObject pageCSPCargoBay;

	public GameObject pageCSPSettings;

	public GameObject btnCSPInfo;

	public GameObject btnCSPInfo_icon;

	public GameObject btnCSPMission;

	public GameObject btnCSPMission_icon;

	public GameObject btnCSPEquipment;

	public GameObject btnCSPEquipment_icon;

	public GameObject btnCSPCargoBay;

	public GameObject btnCSPCargoBay_icon;

	public GameObject btnCSPSettings;

	public GameObject btnCSPSettings_icon;

	/// <summary>
	/// Tab button backgrounds: ShowCurrentPage gives the selected tab activeTabImage and every
	/// other tab inactiveTabImage.
	/// </summary>
	public Sprite inactiveTabImage;

	public Sprite activeTabImage;

	/// <summary>
	/// Icon tints paired with the tab sprites: the selected tab's icon gets activeColor, the rest
	/// get inactiveColor.
	/// </summary>
	protected Color inactiveColor = MyColor.fromHexAlpha(0x016B85B0);

	protected Color activeColor = MyColor.fromHexAlpha(0x7FF4FEB0);

	/// <summary>
	/// Kept when the sub panel closes, so reopening shows the page that was last chosen.
	/// </summary>
	protected CPPage currentPage = CPPage.Info;

	private bool isOpening;

	/// <summary>
	/// Open progress from 0 (panel edge-on at 90 degrees) to 1 (facing the viewer); the drawn angle
	/// is (1 - step) * 90.
	/// </summary>
	private float panelRotationStep;

	private bool isClosing;

	/// <summary>
	/// Seconds for a full open. Update adds deltaTime / 0.3 each frame, so at 60 fps (deltaTime
	/// about 0.0167) the step grows by about 0.056 and an open takes about 18 frames. Closing at
	/// 0.15 s runs twice as fast.
	/// </summary>
	private float panelOpeningTime = 0.3f;

	private float panelClosingTime = 0.15f;

	private PlayerInventory inventory;

	private void Start()
	{
		controlSubPanel.SetActive(false);
		btnOpenSubPanel.SetActive(true);
		btnCloseSubPanel.SetActive(false);
		// The inventory reference is stored so OnDestroy unsubscribes from the same object it
		// subscribed to.
		inventory = GameControl.control.playerData.inventory;
		inventory.OnChange += InventoryChanged;
		ShowFastPanel();
	}

	private void OnDestroy()
	{
		if (inventory != null)
			inventory.OnChange -= InventoryChanged;
	}

	private void OnEnable()
	{
		// OnEnable can run before Start, and the subscription is made only if the main camera
		// carries a MainScene with a mission scenario at that moment.
		MainScene mainScene = Camera.main.GetComponent<MainScene>();
		if (mainScene != null)
		{
			MissionScenarioController missionScenario = mainScene.missionScenario;
			if (missionScenario != null)
			{
				missionScenario.OnTaskChanged += RefreshMissionText;
			}
		}
	}

	private void OnDisable()
	{
		// Camera.main may already be gone during scene teardown, so it is checked before
		// unsubscribing.
		if (Camera.main != null)
		{
			MainScene mainScene = Camera.main.GetComponent<MainScene>();
			if (mainScene != null)
			{
				MissionScenarioController missionScenario = mainScene.missionScenario;
				if (missionScenario != null)
				{
					missionScenario.OnTaskChanged -= RefreshMissionText;
				}
			}
		}
	}

	/// <summary>
	/// True while the panel is opening, open or still closing, because progress drops below 0.01
	/// only when a close finishes.
	/// </summary>
	public bool IsWindowActive()
	{
		if (panelRotationStep >= 0.01)
		{
			return true;
		}
		return false;
	}

	public void InventoryChanged(int itemId, int changeType)
	{
		ShowFastPanel();
	}

	public void ShowFastPanel()
	{
		// Slot order fixes placement: the first id from getPanel goes to fpItem0, the second to
		// fpItem1, and so on.
		List<GameObject> slots = new List<GameObject>
		{
			fpItem0,
			fpItem1,
			fpItem2,
			fpItem3
		};
		foreach (GameObject slot in slots)
		{
			// Old item objects are cleared from every slot first, so a slot with no id left stays
			// empty.
			GameControl.control.removeChildObjects(slot);
		}
		// Asks for at most slots.Count ids; the loop indexes slots by position, so a longer result
		// would overrun the four slots.
		List<int> panel = GameControl.control.playerData.inventory.getPanel(slots.Count);
		int slotIndex = 0;
		foreach (int itemId in panel)
		{
			ShowFastPanelItem(slots[slotIndex], new Vector2(0f, 0f), new Vector2(96f, 96f), itemId);
			slotIndex++;
		}
	}

	/// <summary>
	/// Instantiates one panel item under the given slot and wires its click to FastPanelItemClick;
	/// each rebuild creates fresh items.
	/// </summary>
	public GameObject ShowFastPanelItem(GameObject parent, Vector2 center, Vector2 size, int itemId)
	{
		GameObject panelItem = Instantiate(panelItemPrefab, center, Quaternion.identity, parent.transform);
		FPanelItemController itemController = panelItem.GetComponent<FPanelItemController>();
		itemController.SetData(itemId, center, size, PanelItemPlaceType.Panel);
		itemController.OnClick += FastPanelItemClick;
		return panelItem;
	}

	public void FastPanelItemClick(FPanelItemController item)
	{
		// MainScene runs the item's action, and then the slots are rebuilt from the inventory.
		Camera.main.GetComponent<MainScene>().activeItemActionClick(item.itemId, item.gameObject);
		ShowFastPanel();
	}

	public void ShowCurrentPage()
	{
		// Exactly one flag ends up true; an unknown page value falls back to Info.
		bool[] pageActive = new bool[5];
		for (int i = 0; i < pageActive.Length; i++)
		{
			pageActive[i] = false;
		}
		switch (currentPage)
		{
		case CPPage.Info:
			pageActive[0] = true;
			break;
		case CPPage.Mission:
			pageActive[1] = true;
			break;
		case CPPage.Equipment:
			pageActive[2] = true;
			break;
		case CPPage.CargoBay:
			pageActive[3] = true;
			break;
		case CPPage.Settings:
			pageActive[4] = true;
			break;
		default:
			pageActive[0] = true;
			break;
		}
		pageCSPInfo.SetActive(pageActive[0]);
		pageCSPMission.SetActive(pageActive[1]);
		pageCSPEquipment.SetActive(pageActive[2]);
		pageCSPCargoBay.SetActive(pageActive[3]);
		pageCSPSettings.SetActive(pageActive[4]);
		btnCSPInfo.GetComponent<Image>().sprite = (pageActive[0] ? activeTabImage : inactiveTabImage);
		btnCSPInfo_icon.GetComponent<Image>().color = (pageActive[0] ? activeColor : inactiveColor);
		btnCSPMission.GetComponent<Image>().sprite = (pageActive[1] ? activeTabImage : inactiveTabImage);
		btnCSPMission_icon.GetComponent<Image>().color = (pageActive[1] ? activeColor : inactiveColor);
		btnCSPEquipment.GetComponent<Image>().sprite = (pageActive[2] ? activeTabImage : inactiveTabImage);
		btnCSPEquipment_icon.GetComponent<Image>().color = (pageActive[2] ? activeColor : inactiveColor);
		btnCSPCargoBay.GetComponent<Image>().sprite = (pageActive[3] ? activeTabImage : inactiveTabImage);
		btnCSPCargoBay_icon.GetComponent<Image>().color = (pageActive[3] ? activeColor : inactiveColor);
		btnCSPSettings.GetComponent<Image>().sprite = (pageActive[4] ? activeTabImage : inactiveTabImage);
		btnCSPSettings_icon.GetComponent<Image>().color = (pageActive[4] ? activeColor : inactiveColor);
	}

	public void Btn_ShowControlPanel()
	{
		// The page is laid out before the flip starts, so the first animated frame already shows
		// the right tab.
		ShowCurrentPage();
		btnOpenSubPanel.SetActive(false);
		btnCloseSubPanel.SetActive(true);
		StartOpen();
	}

	public void Btn_CloseControlPanel()
	{
		btnOpenSubPanel.SetActive(true);
		btnCloseSubPanel.SetActive(false);
		// The open button comes back at once, while the panel keeps animating until Update hides
		// it.
		StartClose();
	}

	public void Btn_CSPInfo()
	{
		currentPage = CPPage.Info;
		ShowCurrentPage();
	}

	public void Btn_CSPMission()
	{
		currentPage = CPPage.Mission;
		ShowCurrentPage();
	}

	public void Btn_CSPEquipment()
	{
		currentPage = CPPage.Equipment;
		ShowCurrentPage();
	}

	public void Btn_CSPCargoBay()
	{
		currentPage = CPPage.CargoBay;
		ShowCurrentPage();
	}

	public void Btn_CSPSettings()
	{
		currentPage = CPPage.Settings;
		ShowCurrentPage();
	}

	public void StartOpen()
	{
		isOpening = true;
		panelRotationStep = 0f;
		// The panel starts edge-on and active so it grows out of the flip; calling this again
		// restarts from 0 even if the panel is half open.
		controlSubPanel.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90f, Vector3.up);
		controlSubPanel.SetActive(true);
	}

	public void StartClose()
	{
		// Clearing isOpening stops the two branches in Update from fighting over the progress
		// value.
		isOpening = false;
		isClosing = true;
	}

	private void Update()
	{
		if (isOpening)
		{
			if (panelRotationStep < 1f)
			{
				// Clamp01 holds the step at 1 on a long frame; the next frame takes the else
				// branch and snaps to exactly 0 degrees.
				panelRotationStep = Mathf.Clamp01(panelRotationStep + Time.deltaTime / panelOpeningTime);
				controlSubPanel.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis((1f - panelRotationStep) * 90f, Vector3.up);
			}
			else
			{
				isOpening = false;
				controlSubPanel.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(0f, Vector3.up);
			}
		}
		if (isClosing)
		{
			// Closing ends at 0.01 rather than 0, then snaps to 90 degrees and hides the panel.
			if (panelRotationStep > 0.01f)
			{
				panelRotationStep = Mathf.Clamp01(panelRotationStep - Time.deltaTime / panelClosingTime);
				controlSubPanel.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis((1f - panelRotationStep) * 90f, Vector3.up);
			}
			else
			{
				isClosing = false;
				controlSubPanel.GetComponent<RectTransform>().localRotation = Quaternion.AngleAxis(90f, Vector3.up);
				controlSubPanel.SetActive(false);
			}
		}
	}

	public void RefreshMissionText(MissionSubTask st)
	{
		// The text stays empty if no MainScene or scenario is found, which clears the mission
		// page.
		string text = string.Empty;
		MainScene mainScene = Camera.main.GetComponent<MainScene>();
		if (mainScene != null)
		{
			MissionScenarioController missionScenario = mainScene.missionScenario;
			if (missionScenario != null)
			{
				// A main task heading at size 24 comes first, followed by one line per subtask in
				// dictionary order.
				text = text + "\n<size=24>" + missionScenario.GetMainTask() + "</size>\n\n";
				foreach (string key in missionScenario.subtasks.Keys)
				{
					MissionSubTask missionSubTask = missionScenario.subtasks[key];
					// Mandatory subtasks get sprite 2 as a leading marker and optional ones get
					// sprite 0.
					text += (missionSubTask.isMandatory ? "<sprite=2>" : "<sprite=0>");
					// The name is indented 28 units and the status is placed at 80% of the line
					// width.
					string str = "<indent=28>" + missionSubTask.GetName() + "<pos=80%>";
					// A negative current count marks the subtask as disabled and takes priority
					// over every other case.
					if (missionSubTask.currentNum < 0)
					{
						text = text + "<style=\"TaskDisabled\">" + str + "<sprite=1></style></pos></indent>";
					}
					else if (missionSubTask.requiredNum == 1)
					{
						// A required count of 1 shows no numbers: sprite 0 until done, then sprite
						// 3 in HalfGreen style once currentNum reaches 1.
						if (missionSubTask.currentNum < 1)
						{
							text = text + str + "<sprite=0></pos></indent>";
						}
						else
						{
							text = text + "<style=\"HalfGreen\">" + str + "<sprite=3></pos></indent></style>";
						}
					}
					else if (missionSubTask.requiredNum < 1)
					{
						// A required count of 0 or below means no limit: the count is shown over ∞
						// and turns HalfGreen from 1 upward.
						if (missionSubTask.currentNum >= 1)
						{
							text = text + "<style=\"HalfGreen\">" + str + "<sprite=3> " + missionSubTask.currentNum + " / ∞</pos></indent></style>";
						}
						else
						{
							text = text + str + "<sprite=0> " + missionSubTask.currentNum + " / ∞</pos></indent>";
						}
					}
					else if (missionSubTask.currentNum >= missionSubTask.requiredNum)
					{
						// Otherwise the subtask is complete once currentNum reaches requiredNum.
						// For example, 5 of 5 shows "5 / 5" in HalfGreen, while 2 of 5 shows "2 /
						// 5" plain with sprite 0.
						text = text + "<style=\"HalfGreen\">" + str + "<sprite=3> " + missionSubTask.currentNum + " / " + missionSubTask.requiredNum + "</pos></indent></style>";
					}
					else
					{
						text = text + str + "<sprite=0> " + missionSubTask.currentNum + " / " + missionSubTask.requiredNum + "</pos></indent>";
					}
					text += "\n";
				}
			}
		}
		pageCSPMission_MissionText.GetComponent<TextMeshProUGUI>().text = text;
	}
}
