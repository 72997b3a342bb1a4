using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// GameControl.control is static: tests that set it must not run in parallel with each other.
[Collection("GameControl")]
public class IntercomTests
{
	// GameControl.control with the dialogs below and its game scenario, built the way GameControl.Awake
	// does, without loading the game's data.
	static Intercom SetUp()
	{
		GameObject go = new GameObject("GameControl");
		go.SetActive(false);
		GameControl gc = go.AddComponent<GameControl>();
		GameControl.control = gc;
		gc.prefab_gfx = new Sprite[0];
		gc.playerData = new PlayerData();
		gc.missions = new Missions();
		Dictionary<string, DialogData> dl = gc.missions.getDialogsLibrary();
		// A briefing delivered when mission m1 is given; it opens the question "why".
		DialogData brief = new DialogData { ident = "brief", mission_id = "m1", person = "boss", eventName = "#mission.gettask", answer = "Fly to the rock." };
		brief.triggers.Add("Intercom.add(\"why\")");
		dl.Add(brief.ident, brief);
		// Asked by the player; it has no event of its own.
		dl.Add("why", new DialogData { ident = "why", person = "boss", actuality = DialogMessageActuality.Global, question = "Why me?", answer = "You are cheap." });
		dl.Add("later", new DialogData { ident = "later", person = "boss", question = "Later?", answer = "No." });
		gc.gameScenario = go.AddComponent<GameScenarioController>();
		gc.gameScenario.Initialize();
		gc.missions.CreateGameScenario(gc.gameScenario);
		return gc.playerData.intercom;
	}

	static void Trigger(string obj, ScenarioElementEvent ee, string ident)
	{
		GameScenarioController gsc = GameControl.control.gameScenario;
		List<ITNode> data = ident == null ? new List<ITNode>() : new List<ITNode> { (TNodeValue)ident };
		gsc.MakeTrigger(new ScenarioTrigger(gsc, obj, ee, (TNodeValue)0f, data));
	}

	static void Ticks(Intercom ic, float seconds)
	{
		// UpdateTick counts Time.deltaTime, one frame each call, as the UI's Update does.
		for (int i = 0; i < seconds / Engine.FrameSeconds; i++)
			ic.UpdateTick();
	}

	[Fact]
	public void DialogsAddedShownAndRemovedByScenarioEventsReachTheIntercom()
	{
		Intercom ic = SetUp();
		int changes = 0;
		ic.OnChangeMessageStatus += im => changes++;

		// The mission's gettask runs the briefing's record: show + remove "brief", add "why".
		Trigger("m1_mission", ScenarioElementEvent.GetTask, null);
		List<IntercomMessage> received = ic.getReceivedMessages("boss");
		Assert.Single(received);
		Assert.Equal("brief", received[0].message_id);
		Assert.True(received[0].receivingTimer > 0);
		Assert.Equal("why", Assert.Single(ic.getActiveQuestions("boss")).message_id);
		Assert.Equal(1, ic.stats.knownPersons["boss"].availableQuestions);
		Assert.Equal(0, ic.stats.knownPersons["boss"].unreadMessages);

		// Typed, then unread until read in the open conversation.
		Ticks(ic, Intercom.receivingDelay + 0.1f);
		Assert.Equal(0, received[0].receivingTimer);
		Assert.Equal(1, ic.stats.knownPersons["boss"].unreadMessages);
		ic.OnRequestCurrentReadingPerson += () => ic.SetCurrentReadingPerson("boss");
		received[0].readTimer = 0.2f;
		Ticks(ic, 0.3f);
		Assert.True(received[0].is_read);
		Assert.Equal(0, ic.stats.knownPersons["boss"].unreadMessages);

		// Asking "why" runs its record, which shows it: the question becomes a message.
		ic.QuestionClicked(ic.getActiveQuestions("boss")[0]);
		Assert.Empty(ic.getActiveQuestions("boss"));
		Assert.Equal(new[] { "brief", "why" }, ic.getReceivedMessages("boss").ConvertAll(m => m.message_id));

		// add and remove from a scenario; Destroy without data is ignored.
		Trigger("Intercom", ScenarioElementEvent.Add, "later");
		Assert.Equal(1, ic.stats.knownPersons["boss"].availableQuestions);
		Trigger("Intercom", ScenarioElementEvent.Remove, "later");
		Assert.Empty(ic.getActiveQuestions("boss"));
		Assert.Equal(0, ic.stats.knownPersons["boss"].availableQuestions);
		ic.ReceiveScenarioEvent(ScenarioElementEvent.Destroy, null);
		Assert.Equal(7, changes);

		// Starting m1 drops its briefing; the global answer stays.
		ic.RemoveInMissionMessages("m1");
		Assert.Equal("why", Assert.Single(ic.getReceivedMessages("boss")).message_id);
	}

	[Fact]
	public void MessagesSurviveSaveAndLoad()
	{
		Intercom ic = SetUp();
		Trigger("m1_mission", ScenarioElementEvent.GetTask, null);
		Ticks(ic, Intercom.receivingDelay + 0.1f);

		// Through BinaryFormatter, as GameControl saves.
		MemoryStream ms = new MemoryStream();
		new BinaryFormatter().Serialize(ms, ic.getPersistent());
		ms.Position = 0;
		PDIntercom pd = (PDIntercom)new BinaryFormatter().Deserialize(ms);

		Intercom loaded = new Intercom();
		loaded.setFromPersistent(pd);
		loaded.RecountStats();
		IntercomMessage a = ic.getReceivedMessages("boss")[0];
		IntercomMessage b = Assert.Single(loaded.getReceivedMessages("boss"));
		Assert.Equal(a.message_id, b.message_id);
		Assert.Equal(a.received_dt, b.received_dt);
		Assert.False(b.is_read);
		Assert.Equal("why", Assert.Single(loaded.getActiveQuestions("boss")).message_id);
		Assert.Equal(1, loaded.stats.knownPersons["boss"].unreadMessages);

		// New messages take ids after the loaded ones.
		loaded.ReceiveScenarioEvent(ScenarioElementEvent.Show, new List<ITNode> { (TNodeValue)"later" });
		Assert.Equal(new[] { "brief", "later" }, loaded.getReceivedMessages("boss").ConvertAll(m => m.message_id));
	}
}
