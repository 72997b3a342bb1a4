// The star map scene (SelectLevelScene): SelectLevelController on the main camera with every object its fields name.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Builds the star map scene. Persistent runs first so GameControl exists, then the main camera
	/// gets SelectLevelController and every field it names; the camera stays inactive until the
	/// final SetActive(true), so the controller only wakes once its fields are set.
	/// </summary>
	static void SelectLevelScene()
	{
		Persistent();
		GameObject cam = MainCamera();
		// SelectLevelController's Awake reads backgroundCamera: build inactive, wire, then activate.
		cam.SetActive(false);
		// The controller is added while its object is inactive, so Unity holds back its Awake;
		// every assignment into slc below must come before the camera is activated at the end.
		SelectLevelController slc = cam.AddComponent<SelectLevelController>();
		GameObject canvas = Canvas();
		Transform ct = canvas.transform;

		// The background camera is a separate root object, not a child of the main camera, with
		// only a Camera component.
		slc.backgroundCamera = new GameObject("BackgroundCamera");
		slc.backgroundCamera.AddComponent<Camera>();
		slc.parentCanvas = canvas;

		// All the sounds sit under one Sounds root outside the canvas; each gets a one-second clip
		// by default, and only ExplosionAudio is given five seconds.
		GameObject sounds = new GameObject("Sounds");
		slc.menuMusic = Sound("MenuMusic", sounds.transform);
		slc.moneyAudio1 = Sound("MoneyAudio1", sounds.transform);
		slc.moneyAudio2 = Sound("MoneyAudio2", sounds.transform);
		slc.timer1 = Sound("Timer1", sounds.transform);
		slc.timer2 = Sound("Timer2", sounds.transform);
		slc.explosionAudio = Sound("ExplosionAudio", sounds.transform, 5f);
		slc.btnClickSound = Sound("BtnClickSound", sounds.transform);

		// Asteroids are placed around this centre; their arrows go under followers.
		slc.missionDialogObjectCenter = Ui("MissionDialogObjectCenter", ct);
		slc.asteroidGroup = Ui("AsteroidGroup", ct);
		slc.followers = Ui("Followers", ct);
		// Engine.BuildPrefab takes a builder method; AsteroidCell and FollowerArrow below set the
		// children and wiring each asteroid and arrow will have.
		slc.asteroidPrefab = Engine.BuildPrefab(AsteroidCell);
		slc.followerPrefab = Engine.BuildPrefab(FollowerArrow);
		// The sky: a touch stops following, a drag pans the map.
		GameObject sky = Ui("Sky", ct);
		TouchArea area = sky.AddComponent<TouchArea>();
		// onTouch takes a persistent listener by method name, like the buttons, while onMove is a
		// UnityEvent<Vector2> bound straight to the method so it receives the move vector.
		area.onTouch.AddPersistentListener(slc, "onSkyTouch");
		area.onMove.AddListener(slc.onSkyTouchMove);
		slc.boomLight = Picture("BoomLight", ct);
		// The map's boom light starts hidden.
		slc.boomLight.SetActive(false);

		slc.stageText = TmpLabel("StageText", ct, "");
		slc.currentLevelText = TmpLabel("CurrentLevelText", ct, "");
		slc.moneyText = TmpLabel("MoneyText", ct, "");
		// MoneyTextAnimation is added to the same object as the money label.
		slc.moneyText.AddComponent<MoneyTextAnimation>();

		// The four mission dialogs: task taken, not yet taken, countdown, locked.
		slc.missionDialog = MissionDialog("MissionDialog", ct, slc, "[[MissionDialog.Text]]", out slc.missionDialogTexts,
			"StartMissionBtn", "[[MissionDialog.Start]]", "cancelMissionDialog", "[[MissionDialog.Close]]");
		// MissionDialog uses each handler string as both the button's object name and the
		// controller method it calls, so ExploreMissionBtn must be a public method on
		// SelectLevelController.
		slc.mission2Dialog = MissionDialog("Mission2Dialog", ct, slc, "[[Mission2Dialog.Text]]", out slc.mission2DialogTexts,
			"ExploreMissionBtn", "[[Mission2Dialog.Explore]]", "cancelMissionDialog", "[[MissionDialog.Close]]");
		// This dialog only has a close button, so mission3DialogTexts holds two entries: its text
		// and the close caption.
		slc.mission3Dialog = MissionDialog("Mission3Dialog", ct, slc, "[[Mission3Dialog.Text]]", out slc.mission3DialogTexts,
			"cancelMissionDialog", "[[MissionDialog.Close]]");
		// The countdown sits under mission3Dialog, so it shows and hides with that dialog, and it
		// is not part of mission3DialogTexts.
		slc.countdownTimer = TmpLabel("CountdownTimer", slc.mission3Dialog.transform, "");
		slc.mission4Dialog = MissionDialog("Mission4Dialog", ct, slc, "[[Mission4Dialog.Text]]", out slc.mission4DialogTexts,
			"cancelMissionDialog", "[[MissionDialog.Close]]");

		// Each button's name is also the SelectLevelController method it calls; renaming one means
		// renaming the method too.
		Button("BtnPrevMission", ct, slc, "BtnPrevMission");
		Button("BtnNextMission", ct, slc, "BtnNextMission");
		Button("PauseMenuBtn", ct, slc, "PauseMenuBtn");
		Button("backToStageSelectBtn", ct, slc, "backToStageSelectBtn");
		Button("OpenInventoryControlPanel", ct, slc, "OpenInventoryControlPanel");
		Button("OpenGameStoreControlPanel", ct, slc, "OpenGameStoreControlPanel");
		Button("OpenMissionTreeControlPanel", ct, slc, "OpenMissionTreeControlPanel");
		Button("OpenEquipmentControlPanel", ct, slc, "OpenEquipmentControlPanel");
		Button("OpenIntercomPanel", ct, slc, "OpenIntercomPanel");
		Button("FBShareBtn", ct, slc, "FBShareBtn");
		// VideoAdsBtn is the only one of these buttons kept in a field.
		slc.videoAdsIcon = Button("VideoAdsBtn", ct, slc, "VideoAdsBtn");

		slc.pauseWindow = Ui("PauseWindow", ct);
		Transform pw = slc.pauseWindow.transform;
		// CaptionedButton returns the caption label, not the button, so this array holds four Text
		// labels: the header and three captions.
		slc.pauseWindowTexts = new GameObject[]
		{
			Label("PauseHeader", pw, "[[Pause.Header]]"),
			CaptionedButton("ContinueBtn", pw, slc, "ContinueBtn", "[[Pause.Continue]]"),
			CaptionedButton("MainMenuBtn", pw, slc, "MainMenuBtn", "[[Pause.MainMenu]]"),
			CaptionedButton("ExitGameBtn", pw, slc, "ExitGameBtn", "[[Pause.Exit]]")
		};

		// StorePanel builds the store, sharing the canvas and the controller's click sound.
		slc.gameStoreControlPanel = StorePanel(ct, canvas, slc.btnClickSound);
		slc.equipmentControlPanel = Ui("EquipmentControlPanel", ct);
		// Deactivating first holds back the panel's Awake, so it sees parentCanvas and
		// btnClickSound already set.
		slc.equipmentControlPanel.SetActive(false);
		EquipmentControlPanel ecp = slc.equipmentControlPanel.AddComponent<EquipmentControlPanel>();
		ecp.parentCanvas = canvas;
		ecp.btnClickSound = slc.btnClickSound;

		slc.inventoryControlPanel = Ui("InventoryControlPanel", ct);
		slc.inventoryControlPanel.SetActive(false);
		InventoryControlPanel icp = slc.inventoryControlPanel.AddComponent<InventoryControlPanel>();
		icp.itemsText = TmpLabel("InventoryItems", slc.inventoryControlPanel.transform, "");
		// The close button calls the inventory panel's own controller, not slc.
		Button("OnCloseBtnClick", slc.inventoryControlPanel.transform, icp, "OnCloseBtnClick");

		slc.missionTreeControlPanel = Ui("MissionTreeControlPanel", ct);
		slc.missionTreeControlPanel.SetActive(false);
		MissionControlPanel mcp = slc.missionTreeControlPanel.AddComponent<MissionControlPanel>();
		mcp.missionsText = TmpLabel("MissionList", slc.missionTreeControlPanel.transform, "");
		Button("OnCloseBtnClick", slc.missionTreeControlPanel.transform, mcp, "OnCloseBtnClick");

		// The click is bound to IntercomBtnController on the same object, which is added before
		// the Image and Button.
		slc.intercomBtn = Ui("IntercomBtn", ct);
		IntercomBtnController ibc = slc.intercomBtn.AddComponent<IntercomBtnController>();
		slc.intercomBtn.AddComponent<Image>();
		slc.intercomBtn.AddComponent<Button>().onClick.AddPersistentListener(ibc, "OnBtnClick");
		// unreadText takes the Text component, not the label's GameObject.
		ibc.unreadText = Label("IntercomUnread", slc.intercomBtn.transform, "").GetComponent<Text>();
		// Unlike the other panels, the intercom panel is not deactivated here.
		slc.intercomPanel = IntercomPanel(ct);

		// Activating the camera now runs SelectLevelController's Awake with every field above in
		// place.
		cam.SetActive(true);
	}

	// A Button with a label child "<name>Label" holding caption; returns the label (for the texts the scripts fill).
	static GameObject CaptionedButton(string name, Transform parent, Object target, string method, string caption)
	{
		// The caption label is a child named after the button plus "Label", so the button itself
		// is still found by its handler name.
		GameObject b = Button(name, parent, target, method);
		return Label(name + "Label", b.transform, caption);
	}

	// An inactive dialog: its text, then buttons given as (handler, caption) pairs on the controller.
	static GameObject MissionDialog(string name, Transform parent, SelectLevelController slc, string text, out GameObject[] texts, params string[] buttons)
	{
		GameObject d = Ui(name, parent);
		d.SetActive(false);
		// Each button is a (handler, caption) pair, so the texts array holds one entry for the
		// dialog text plus one per pair; for example, four strings give three entries: text, first
		// caption and second caption.
		texts = new GameObject[1 + buttons.Length / 2];
		texts[0] = Label(name + "Text", d.transform, text);
		for (int i = 0; i < buttons.Length; i += 2)
			texts[1 + i / 2] = CaptionedButton(buttons[i], d.transform, slc, buttons[i], buttons[i + 1]);
		return d;
	}

	// asteroidPrefab: AsteroidController with its image, title, boom lights, and a Button calling ClickedBtn.
	static GameObject AsteroidCell()
	{
		// The cell has no parent; Ui skips SetParent on null.
		GameObject go = Ui("Asteroid", null);
		AsteroidController ac = go.AddComponent<AsteroidController>();
		// The click goes to ClickedBtn on the AsteroidController of the same cell.
		go.AddComponent<Button>().onClick.AddPersistentListener(ac, "ClickedBtn");
		go.AddComponent<CellName>();
		ac.asteroidImage = Picture("AsteroidImage", go.transform);
		ac.asteroidTitle = Label("AsteroidTitle", go.transform, "");
		// The title also gets an Outline.
		ac.asteroidTitle.AddComponent<Outline>();
		ac.boomLight = Picture("AsteroidBoomLight", go.transform);
		// Both boom lights start hidden.
		ac.boomLight.SetActive(false);
		ac.boomLightY = Picture("AsteroidBoomLightY", go.transform);
		ac.boomLightY.SetActive(false);
		return go;
	}

	// followerPrefab: the edge arrow.
	static GameObject FollowerArrow()
	{
		// Picture gives the arrow an Image on its root before FollowerController is added.
		GameObject go = Picture("Follower", null);
		go.AddComponent<FollowerController>();
		return go;
	}

	// The store: a virtual pixel canvas holding the grid, pagers and buy/sell buttons, the tabs and the detail texts.
	static GameObject StorePanel(Transform parent, GameObject canvas, GameObject clickSound)
	{
		// Built inactive so GameStoreControlPanel's Awake waits until the panel is shown.
		GameObject panel = Ui("GameStoreControlPanel", parent);
		panel.SetActive(false);
		Transform pt = panel.transform;
		GameStoreControlPanel gs = panel.AddComponent<GameStoreControlPanel>();
		gs.parentCanvas = canvas;
		gs.btnClickSound = clickSound;
		gs.itemsContainer = Ui("ItemsContainer", pt);
		VirtualPixelCanvas vpc = gs.itemsContainer.AddComponent<VirtualPixelCanvas>();
		vpc.rootCanvas = canvas;
		// The items container is laid out on a virtual canvas of 500 by 300 virtual pixels, with
		// rootCanvas the scene's real canvas.
		vpc.vPixelWidth = 500;
		vpc.vPixelHeight = 300;
		Transform it = gs.itemsContainer.transform;
		gs.itemsFrame = Ui("ItemsFrame", it);
		gs.itemCountText = Label("ItemCountText", it, "");
		gs.arrowUp = Button("arrowUpBtn", it, gs, "arrowUpBtn");
		gs.arrowDown = Button("arrowDownBtn", it, gs, "arrowDownBtn");
		gs.currentPageText = Label("CurrentPageText", it, "");
		gs.buttonBuy = Button("OnBuyItemAction", it, gs, "OnBuyItemAction");
		gs.buttonSell = Button("OnSellItemAction", it, gs, "OnSellItemAction");
		// Buy and sell were built with Button, which gives no caption, so their labels are added
		// here, named like CaptionedButton's; the array holds the two tab captions and these two
		// labels.
		gs.panelTexts = new GameObject[]
		{
			CaptionedButton("OnBuyTabClick", pt, gs, "OnBuyTabClick", "[[GameStorePanel.TabBuy]]"),
			CaptionedButton("OnSaleTabClick", pt, gs, "OnSaleTabClick", "[[GameStorePanel.TabSell]]"),
			Label("OnBuyItemActionLabel", gs.buttonBuy.transform, "[[GameStorePanel.BuyBtn]]"),
			Label("OnSellItemActionLabel", gs.buttonSell.transform, "[[GameStorePanel.SellBtn]]")
		};
		// The selected item's detail labels start empty.
		gs.swHeader = Label("SwHeader", pt, "");
		gs.swType = Label("SwType", pt, "");
		gs.swLevel = Label("SwLevel", pt, "");
		gs.swValue1 = Label("SwValue1", pt, "");
		gs.swValue2 = Label("SwValue2", pt, "");
		gs.swWeight = Label("SwWeight", pt, "");
		gs.itemCost = Label("ItemCost", pt, "");
		// Each store and inventory cell is built from StoreItemCell and PanelItemCell below.
		gs.storeItemPrefab = Engine.BuildPrefab(StoreItemCell);
		gs.panelItemPrefab = Engine.BuildPrefab(PanelItemCell);
		return panel;
	}

	// storeItemPrefab: a store cell with its icon, amount, price and selection frame.
	static GameObject StoreItemCell()
	{
		// Cell supplies the controller; every child below is placed under the controller's
		// transform.
		StoreItemController c = Cell<StoreItemController>("StoreItem");
		c.icon = Picture("Icon", c.transform);
		c.lbAmount = TmpLabel("Amount", c.transform, "");
		c.lbPrice = TmpLabel("Price", c.transform, "");
		c.selectionFrame = Picture("SelectionFrame", c.transform);
		return c.gameObject;
	}

	// panelItemPrefab: an inventory cell with its icon, amount, level, selection frame and switched-on mark.
	public static GameObject PanelItemCell()
	{
		// Same as StoreItemCell, but with a level label instead of a price and an extra toggled
		// mark.
		PanelItemController c = Cell<PanelItemController>("PanelItem");
		c.icon = Picture("Icon", c.transform);
		c.lbAmount = TmpLabel("Amount", c.transform, "");
		c.lbLevel = TmpLabel("Level", c.transform, "");
		c.selectionFrame = Picture("SelectionFrame", c.transform);
		c.toggledMark = Picture("ToggledMark", c.transform);
		return c.gameObject;
	}

	// The intercom window: contact grid, one contact's messages and questions, and the cell prefabs.
	public static GameObject IntercomPanel(Transform parent)
	{
		// The intercom window has two parts under MainWindow: ContactList with the contact grid,
		// and MessageList for a single contact's conversation.
		GameObject panel = Ui("IntercomPanel", parent);
		IntercomUIController ui = panel.AddComponent<IntercomUIController>();
		ui.MainWindow = Ui("IntercomWindow", panel.transform);
		Transform mw = ui.MainWindow.transform;
		ui.ContactList = Ui("ContactList", mw);
		ui.ContactGrid = Ui("ContactGrid", ui.ContactList.transform);
		((RectTransform)ui.ContactGrid.transform).sizeDelta = new Vector2(460, 345);
		ui.MessageList = Ui("MessageList", mw);
		Transform ml = ui.MessageList.transform;
		ui.ContactIcon = Picture("ContactIcon", ml);
		ui.ContactName = Label("ContactName", ml, "");
		ui.ContactStatus = Label("ContactStatus", ml, "");
		ui.ScrollView = Ui("ScrollView", ml);
		ui.ScrollView.AddComponent<ScrollRect>();
		((RectTransform)ui.ScrollView.transform).sizeDelta = new Vector2(460, 300);
		ui.MessageContent = Ui("MessageContent", ui.ScrollView.transform);
		// Back from a contact's messages to the contact list.
		Button("OpenContactList", ml, ui, "OpenContactList");
		ui.ContactItemPrefab = Engine.BuildPrefab(ContactCell);
		ui.MessagePrefab = Engine.BuildPrefab(MessageCell);
		ui.QuestionPrefab = Engine.BuildPrefab(QuestionCell);
		// The send-message header cell is built inline; its HeaderText label's Text component is
		// wired into ICSendMsgHeaderController.
		ui.SendMsgHeaderPrefab = Engine.BuildPrefab(() =>
		{
			GameObject go = Ui("SendMsgHeader", null);
			go.AddComponent<ICSendMsgHeaderController>().headerText = Label("HeaderText", go.transform, "").GetComponent<Text>();
			return go;
		});
		return panel;
	}

	/// <summary>
	/// A click calls ContactItemController.OnBtnClick, which raises OnClick with the person id that
	/// Show stored.
	/// </summary>
	static GameObject ContactCell()
	{
		GameObject go = Ui("Contact", null);
		ContactItemController c = go.AddComponent<ContactItemController>();
		go.AddComponent<Image>();
		go.AddComponent<Button>().onClick.AddPersistentListener(c, "OnBtnClick");
		c.iconImage = Picture("Icon", go.transform).GetComponent<Image>();
		c.questionsText = Label("Questions", go.transform, "").GetComponent<Text>();
		c.unreadText = Label("Unread", go.transform, "").GetComponent<Text>();
		return go;
	}

	/// <summary>
	/// The message cell has no Button; ICMessageController.RenderMessage fills the question, answer
	/// and unread mark wired here.
	/// </summary>
	static GameObject MessageCell()
	{
		GameObject go = Ui("Message", null);
		ICMessageController c = go.AddComponent<ICMessageController>();
		c.questionText = Label("Question", go.transform, "").GetComponent<Text>();
		c.answerText = Label("Answer", go.transform, "").GetComponent<Text>();
		c.unreadMark = Picture("UnreadMark", go.transform);
		return go;
	}

	/// <summary>
	/// A click calls ICQuestionController.OnBtnClick on the same cell.
	/// </summary>
	static GameObject QuestionCell()
	{
		GameObject go = Ui("Question", null);
		ICQuestionController c = go.AddComponent<ICQuestionController>();
		go.AddComponent<Image>();
		go.AddComponent<Button>().onClick.AddPersistentListener(c, "OnBtnClick");
		c.questionText = Label("QuestionText", go.transform, "").GetComponent<Text>();
		return go;
	}
}
