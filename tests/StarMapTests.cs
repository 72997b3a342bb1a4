/*
 * Drives the star map through the host's commands on the real game data, checking its screen text
 * and the shared PlayerData after each step. Each test calls Map, which starts a fresh game and
 * waits through the splash. Map then runs an optional setUp on the loaded data before PlayGameBtn
 * builds the map, so the map is drawn from the altered state. The collection attribute makes these
 * tests run one after another, because they share the static GameControl.control, the engine state
 * and the redirected Console.Out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The star map (SelectLevelScene), reached from the start menu's PlayGameBtn on the real data.
[Collection("GameControl")]
public class StarMapTests
{
	/// <summary>
	/// Read through GameControl.control on every use, so after each Play.Start it reaches the newly
	/// loaded player rather than one kept from an earlier test.
	/// </summary>
	static PlayerData PD { get { return GameControl.control.playerData; } }

	// Starts the game, runs setUp on the loaded game (as a finished mission leaves it), opens the star map; returns its screen.
	static string Map(Action setUp = null)
	{
		// Without keepSave this is a new empty save folder, so every test begins from the starting
		// data, with money at 250.
		Play.Start();
		// Four seconds covers the splash screen (1.5 + 2.5 s in the start menu tests), so setUp
		// runs once the game data is loaded.
		Play.Do("wait 4");
		if (setUp != null)
			setUp();
		// The one-second wait lets the scene load before "screen" prints it.
		return Play.Do("click PlayGameBtn", "wait 1", "screen");
	}

	static int Count(string libIdent)
	{
		// Counts inventory entries, not units: each bought lamp is its own entry, while stacked
		// items such as fuel cells grow an entry's amount instead.
		return PD.inventory.getAllItems().Values.Count(i => i.libIdent == libIdent);
	}

	// What getAwardAndDestroy leaves after a mission won on the asteroid.
	static void AwardTaken(string mission, float award)
	{
		// Leaves the mission and its asteroid as a won mission does before the star map takes
		// over; the map then moves the status to SequenceStarted.
		MissionUserData mud = PD.getMissionUserData(mission);
		mud.status = MissionStatus.JustCompleted;
		mud.totalAward = award;
		AstData ast = PD.FindAsteroidByName(mud.getMissionLib().ast_ident);
		ast.n_bombs_activated = 1;
		// The star map replaces this negative value: the tests below read a countdown between 9
		// and 20 s, or a 4 s delay.
		ast.time_to_boom = -100;
	}

	static bool Shown(string name)
	{
		return Engine.FindActive(name) != null;
	}

	[Fact]
	public void StarMapShowsTheStageAsteroidsTheChosenOnesDialogAndLocksHigherLevels()
	{
		string s = Map();
		Assert.Contains("scene SelectLevelScene", s);
		Assert.Contains("StageText: Near Belt", s);
		foreach (string name in new[] { "Tessa", "Bruno", "Gorgon", "Titanis" })
			Assert.Contains("_AsteroidTitle: " + name, s);
		Assert.Contains("Mission2DialogText: Tessa, small asteroid, owned by Naibiru.", s);

		// Titanis belongs to a higher level, so clicking it shows the lock text instead of a task.
		s = Play.Do("click Asteroid_level1-4small", "screen");
		Assert.Contains("Mission4DialogText: Titanis is out of reach. Reach rank 2 to unlock it.", s);
		Assert.True(Engine.FindActive("Asteroid_level1-4small").GetComponent<AsteroidController>().is_locked);
		// Next from the last asteroid wraps to the first, and Prev from the first wraps back to
		// the last.
		Play.Do("click BtnNextMission");
		Assert.Equal("level1-1small", PD.currentFollowObjectIdent);
		Play.Do("click BtnPrevMission");
		Assert.Equal("level1-4small", PD.currentFollowObjectIdent);
	}

	[Fact]
	public void TakingTheTaskGivesItAndDeliversTheBriefing()
	{
		Map();
		// The three-second wait gives the briefing time to arrive in the intercom.
		string s = Play.Do("click ExploreMissionBtn", "wait 3", "screen");
		Assert.Equal(MissionStatus.TaskGiven, PD.getMissionUserData("m1").status);
		Assert.Contains("MissionDialogText: Tessa", s);
		Assert.Contains("StartMissionBtnLabel: Start mission", s);
		Assert.Contains("IntercomUnread: 1", s);
		Assert.Equal("m1_brief", PD.intercom.getReceivedMessages("dispatcher")[0].message_id);
	}

	[Fact]
	public void TheStoreSellsForThePriceRefusesWhatCannotBePaidAndBuysBackForHalf()
	{
		Map();
		Play.Do("click OpenGameStoreControlPanel", "click Store_light-lamp", "click OnBuyItemAction");
		// 250 - 80 = 170, so a lamp costs 80.
		Assert.Equal(170f, PD.money);
		Assert.Equal(2, Count("light-lamp"));

		// The engine costs more than the 170 left, so the buy is refused: money stays the same and
		// MoneyText turns red.
		Assert.Contains("MoneyText: 170", Play.Do("click Store_proton-engine", "click OnBuyItemAction", "screen"));
		Assert.Equal(1, Count("proton-engine"));
		Assert.Equal(Color.red, Engine.FindActive("MoneyText").GetComponent<TextMeshProUGUI>().color);

		Play.Do("click OnSaleTabClick", "click Item_fuel-tank", "click OnSellItemAction");
		// Selling the fuel tank adds 150, taking money from 170 to 320.
		Assert.Equal(320f, PD.money);
		Assert.Equal(0, Count("fuel-tank"));
	}

	[Fact]
	public void TheStoreSellsAtExactlyThePriceAndOnlyWhereThereIsRoomOrAStack()
	{
		// Money exactly equal to the lamp's 80 is enough, and it leaves 0.
		Map(() => PD.money = 80);
		Play.Do("click OpenGameStoreControlPanel", "click Store_light-lamp", "click OnBuyItemAction");
		Assert.Equal(0f, PD.money);
		Assert.Equal(2, Count("light-lamp"));

		// A full inventory takes no new entry, only more of a stack it holds (a pack of 5 fuel cells for 50).
		PD.money = 500;
		// Capacity is set equal to the entry count, so the inventory has no free slot.
		PD.inventory.capacity = PD.inventory.getAllItems().Count;
		Play.Do("click OnBuyItemAction");
		Assert.Equal(500f, PD.money);
		Assert.Equal(2, Count("light-lamp"));
		Play.Do("click Store_fuelcell-1", "click OnBuyItemAction");
		Assert.Equal(450f, PD.money);
		// The stack held 10 cells, and one pack adds 5, so it now holds 15.
		Assert.Equal(15, PD.inventory.getAllItems().Values.Single(i => i.libIdent == "fuelcell-1").amount);
	}

	[Fact]
	public void InventoryEquipmentAndMissionPanelsOpenWithTheirContents()
	{
		Map();
		string s = Play.Do("click OpenInventoryControlPanel", "screen");
		// The counter shows entries over capacity, while the fuel line shows the stack's amount.
		Assert.Contains("InventoryItems: 10 / 30", s);
		Assert.Contains("Fuel Cell S (Consumable) x10", s);
		Assert.Contains("StageText: <color=#ff812e>Equipment</color>", Play.Do("click OpenEquipmentControlPanel", "screen"));
		s = Play.Do("click OpenMissionTreeControlPanel", "screen");
		Assert.Contains("Survey Tessa - New", s);
		Assert.Contains("Destroy Titanis - Locked, rank 2", s);
		Assert.Contains("StageText: Near Belt", Play.Do("click OnCloseBtnClick", "screen"));
	}

	[Fact]
	public void TheIntercomShowsContactsMessagesAndAnswersAQuestion()
	{
		Map();
		Play.Do("click ExploreMissionBtn", "wait 3", "click IntercomBtn");
		Assert.True(Shown("Contact_dispatcher"));
		string s = Play.Do("click Contact_dispatcher", "wait 1", "screen");
		Assert.Contains("ContactName: Dispatcher Lee", s);
		Assert.Contains("Answer: Welcome aboard, pilot.", s);
		Assert.Contains("QuestionText: What is on that rock?", s);

		// After its one question is answered the contact has none left, so the header changes.
		s = Play.Do("click Question_m1_ask", "wait 3", "screen");
		Assert.Contains("Answer: Ice and iron.", s);
		Assert.Contains("HeaderText: No questions", s);
		// The same button that opened the window now closes it.
		Play.Do("click OpenIntercomPanel");
		Assert.False(Shown("IntercomWindow"));
	}

	[Fact]
	public void AfterAnAwardTheAsteroidCountsDownExplodesAndPays()
	{
		string s = Map(() =>
		{
			// Money starts at 250, so collecting the award of 150 gives the 400 checked below.
			AwardTaken("m3", 150);
			PD.currentFollowObjectIdent = "level1-3small";
		});
		Assert.Equal(MissionStatus.SequenceStarted, PD.getMissionUserData("m3").status);
		Assert.Contains("Mission3DialogText: Charges are set on Gorgon", s);
		// The countdown is drawn at 9 to 20 seconds, so the shown time runs from 00:09 to 00:20.
		Assert.Matches(@"CountdownTimer: 00:(09|1\d|20)", s);

		// Thirty seconds is more than the longest countdown, so the explosion has happened by the
		// checks.
		Play.Do("wait 30");
		Assert.Equal(MissionStatus.Completed, PD.getMissionUserData("m3").status);
		Assert.Equal(400f, PD.money);
		Assert.True(PD.FindAsteroidByName("level1-3small").is_destroyed);
		Assert.False(Shown("Asteroid_level1-3small"));
		Assert.Contains(PD.intercom.getReceivedMessages("dispatcher"), m => m.message_id == "m3_done");
		// m4 is still open, so the level stays at 1.
		Assert.Equal(1, PD.currentLevel);
	}

	[Fact]
	public void TheSequenceFollowsTheMissionTypeAndTheLevelRisesWhenItsMissionsAreDone()
	{
		Map(() =>
		{
			AwardTaken("m1", 100);
			AwardTaken("m2", 150);
			PD.getMissionUserData("m3").status = MissionStatus.Completed;
		});
		// Split and destroy: a 10-20 s countdown; any other type: a 4 s delay.
		Assert.Equal(AfterMissionSequenceType.Delay, PD.FindAsteroidByName("level1-1small").afterMissionSeqType);
		// The object is held by reference, so the same instance is read after the explosion below.
		AstData bruno = PD.FindAsteroidByName("level1-2medium");
		Assert.Equal(AfterMissionSequenceType.AsteroidBoom, bruno.afterMissionSeqType);
		Assert.InRange(bruno.time_to_boom, 9f, 20f);
		// 4.5 s passes Tessa's 4 s delay but stays under Bruno's 9 s minimum countdown, so only m1
		// pays: 250 + 100 = 350.
		Play.Do("wait 4.5");
		Assert.Equal(MissionStatus.Completed, PD.getMissionUserData("m1").status);
		Assert.Equal(350f, PD.money);
		Assert.False(PD.FindAsteroidByName("level1-1small").is_destroyed);
		Assert.Equal(1, PD.currentLevel);

		// Bruno's countdown ends within these 30 s: 350 + 150 = 500, and the split parts take its
		// place.
		Play.Do("wait 30");
		Assert.Equal(500f, PD.money);
		Assert.True(bruno.is_destroyed);
		Assert.NotNull(PD.FindAsteroidByName("level1-2part-b"));
		// m1, m2 and m3 are all completed now, so the player reaches level 2.
		Assert.Equal(2, PD.currentLevel);
		// The split's part carries the next mission, now open at level 2.
		Assert.Contains("New task: Survey Bruno-A", Play.Do("click Asteroid_level1-2part-a", "screen"));
		Assert.Contains("Mission2DialogText: Titanis", Play.Do("click Asteroid_level1-4small", "screen"));
	}

	[Fact]
	public void EachAsteroidShowsItsLowestOpenMissionWithinThreeLevelsOfThePlayer()
	{
		Map(() =>
		{
			Dictionary<string, MissionData> lib = GameControl.control.missions.getMissionsLibrary();
			// Moving m5 onto Tessa puts a second mission on one asteroid, so the test can check
			// which one it shows.
			lib["m5"].ast_ident = "level1-1small";
			// At level 5, m4 is more than three levels above the player's level 1, so Titanis is
			// hidden.
			lib["m4"].level = 5;
			PD.getMissionUserData("m3").status = MissionStatus.Completed;
		});
		Assert.Equal(new List<string> { "m1", "m2" }, PD.getAvailableMissionsAtStage(1));
		Assert.Equal("m1", Engine.FindActive("Asteroid_level1-1small").GetComponent<AsteroidController>().respectiveMission);
		// Gorgon's only mission, m3, is completed, so its asteroid is not drawn.
		Assert.False(Shown("Asteroid_level1-3small"));
		Assert.False(Shown("Asteroid_level1-4small"));

		PD.getMissionUserData("m1").status = MissionStatus.Completed;
		// The map redraws only on request; the short wait lets the new asteroids become active.
		Camera.main.GetComponent<SelectLevelController>().RedrawAsteroids();
		Play.Do("wait 0.1");
		AsteroidController tessa = Engine.FindActive("Asteroid_level1-1small").GetComponent<AsteroidController>();
		Assert.Equal("m5", tessa.respectiveMission);
		// Tessa now shows m5, the lowest mission still open, and it is locked at the player's
		// level 1.
		Assert.True(tessa.is_locked);
	}

	[Fact]
	public void TheRewardedVideoIsNotShownHereButAFinishedOnePays()
	{
		Map();
		string s = Play.Do("click VideoAdsBtn", "click Button1", "click Button1", "screen");
		Assert.Contains("DialogText: The video could not be shown. Try again later.", s);
		// The failed video pays nothing, so money stays at the starting 250.
		Assert.Equal(250f, PD.money);

		Play.Do("click Button3");
		// The next video reports a finished view, which pays 150 (250 to 400) and hides the button
		// for more than 59 minutes.
		Advertisement.NextResult = ShowResult.Finished;
		Play.Do("click VideoAdsBtn", "click Button1");
		Assert.Equal(400f, PD.money);
		Assert.True(PD.nextVideoAdsTime > DateTime.Now.AddMinutes(59));
		Assert.False(Shown("VideoAdsBtn"));
	}

	[Fact]
	public void SharingAnswersWithTheSignInResult()
	{
		Map();
		// With no login result set, the login counts as cancelled.
		Assert.Contains("DialogText: Facebook login cancelled.", Play.Do("click FBShareBtn", "wait 1", "screen"));

		// The read log-in succeeds and the publish log-in that follows is declined.
		FB.LoginResult = new Result("{\"access_token\":\"t\"}");
		// Button3 closes the previous dialog before the share is tried again.
		Assert.Contains("DialogText: Facebook login cancelled.", Play.Do("click Button3", "click FBShareBtn", "wait 1", "screen"));

		// Logged in, the share uploads the screenshot and the profile over HTTPS.
		Assert.Contains("WWW POST https://screenshots.example/ds-data/", Play.Do("click Button3", "click FBShareBtn", "wait 1"));
	}

	[Fact]
	public void PauseContinuesLeavesForTheMenuAndExitSaves()
	{
		Map();
		Assert.Contains("PauseHeader: Pause", Play.Do("click PauseMenuBtn", "screen"));
		Assert.DoesNotContain("PauseHeader", Play.Do("click ContinueBtn", "screen"));
		Assert.Contains("PauseHeader: Pause", Play.Do("click PauseMenuBtn", "screen"));
		Play.Do("click ContinueBtn");
		// The menu's back button returns to the start menu.
		Assert.Contains("scene StartMenu", Play.Do("click backToStageSelectBtn", "wait 1", "screen"));

		// Escape opens the pause window; Escape while it is open leaves for the start menu.
		Play.Do("click PlayGameBtn", "wait 1", "key Escape");
		Assert.True(Shown("PauseWindow"));
		Assert.Contains("scene StartMenu", Play.Do("key Escape", "wait 1", "screen"));

		Assert.Contains("scene StartMenu", Play.Do("click PlayGameBtn", "wait 1", "click PauseMenuBtn", "click MainMenuBtn", "wait 1", "screen"));

		// Exit saves before quitting, and the host records the quit in Engine.HasQuit.
		Assert.Contains("Game Saved.", Play.Do("click PlayGameBtn", "wait 1", "click PauseMenuBtn", "click ExitGameBtn"));
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void ShiftPAndShiftOChangeThePlayersLevel()
	{
		Map();
		// Shift+P raises the level to 2, which unlocks Titanis, so its dialog shows the mission
		// rather than the lock text.
		string s = Play.Do("key LeftShift+P", "wait 0.1", "click Asteroid_level1-4small", "screen");
		Assert.Equal(2, PD.currentLevel);
		Assert.Contains("CurrentLevelText: 2", s);
		Assert.Contains("Mission2DialogText: Titanis", s);

		Play.Do("key RightShift+O");
		Assert.Equal(1, PD.currentLevel);
	}

	[Fact]
	public void StartingATakenMissionLoadsTheAsteroidScene()
	{
		Map();
		// ExploreMissionBtn takes m1 on the asteroid in focus, and StartMissionBtn then loads that
		// mission's scene.
		Play.Do("click ExploreMissionBtn", "click StartMissionBtn", "wait 1");
		Assert.Equal("SceneAsteroid", Engine.CurrentScene);
		Assert.Equal("m1", GameControl.control.currentMissionIdent);
	}
}
