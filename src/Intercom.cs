using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One dialog in the intercom: an open question the player can ask, or a received message
/// (the dialog's question, if any, and the contact's answer).
/// </summary>
public class IntercomMessage
{
	public string message_id = string.Empty; // DialogData.ident
	public DateTime insert_dt;
	public DateTime received_dt;
	public DateTime read_dt;
	public bool is_read;
	public bool is_question;
	public float receivingTimer; // > 0 while the contact is still typing
	public float readTimer; // not saved: set by the UI when shown, counted down while its contact is open

	/// <summary>
	/// Null when the dialog is not in the dialogs library (e.g. an old save).
	/// </summary>
	public DialogData getDialogData()
	{
		Dictionary<string, DialogData> dl = GameControl.control.missions.getDialogsLibrary();
		return dl.ContainsKey(message_id) ? dl[message_id] : null;
	}
}

/// <summary>
/// Per-contact counts shown on the contact list.
/// </summary>
public class IntercomCharacter
{
	public string character_id = string.Empty; // CharacterData.ident
	public int availableQuestions;
	public int unreadMessages;
}

public class IntercomStats
{
	public Dictionary<string, IntercomCharacter> knownPersons = new Dictionary<string, IntercomCharacter>();
}

/// <summary>
/// The player's messenger. Scenarios reach it as the object "Intercom": add(ident) opens the
/// dialog's question, show(ident) delivers the dialog as a message after a typing delay,
/// remove(ident) drops the open question. Asking a question runs the dialog's record in the game
/// scenario, which shows it. There is at most one message per dialog.
/// </summary>
public class Intercom : IScenarioMember
{
	public const float receivingDelay = 2f;

	public delegate void OnChangeMessageStatusHandler(IntercomMessage im);
	public event OnChangeMessageStatusHandler OnChangeMessageStatus;
	public delegate void OnWindowHandler();
	public event OnWindowHandler OnClose;
	public event OnWindowHandler OnOpenContactList;
	public event OnWindowHandler OnRequestCurrentReadingPerson;
	public delegate void OnOpenMessageListHandler(string person_id);
	public event OnOpenMessageListHandler OnOpenMessageList;

	public IntercomStats stats = new IntercomStats();

	private int autoIncrement;
	private Dictionary<int, IntercomMessage> messages = new Dictionary<int, IntercomMessage>();
	private Dictionary<string, TNodeValue> scenarioVariables = new Dictionary<string, TNodeValue>();
	private string currentReadingPerson = string.Empty;

	public void Reset()
	{
		autoIncrement = 0;
		messages.Clear();
		stats.knownPersons.Clear();
		currentReadingPerson = string.Empty;
	}

	// IScenarioMember
	public string getMapName()
	{
		return "Intercom";
	}

	public void AttachScenario(BaseScenarioController sc)
	{
		// The intercom only receives events; it is attached to the game scenario and to each map's.
	}

	public void ReceiveScenarioEvent(ScenarioElementEvent ee, List<ITNode> data)
	{
		// Destroy comes with no data once all dialog records are spent: the intercom lives on.
		if (data == null || data.Count == 0)
			return;
		string ident = data[0].Calculate().GetString();
		switch (ee)
		{
			case ScenarioElementEvent.Add: AddQuestion(ident); break;
			case ScenarioElementEvent.Show: ShowMessage(ident); break;
			case ScenarioElementEvent.Remove: RemoveQuestion(ident); break;
		}
	}

	public TNodeValue SetScenarioVariable(string vname, TNodeValue v)
	{
		scenarioVariables[vname] = v;
		return v;
	}

	public TNodeValue GetScenarioVariable(string vname)
	{
		if (!scenarioVariables.ContainsKey(vname))
		{
			scenarioVariables[vname] = new TNodeValue();
			scenarioVariables[vname].SetFloat(0);
		}
		return scenarioVariables[vname];
	}

	public TNodeValue CustomFunctionCall(TNodeDynamic dyn)
	{
		return 0f;
	}

	private int FindMessage(string ident)
	{
		foreach (KeyValuePair<int, IntercomMessage> kv in messages)
			if (kv.Value.message_id == ident)
				return kv.Key;
		return 0;
	}

	private bool IsKnownDialog(string ident)
	{
		if (GameControl.control.missions.getDialogsLibrary().ContainsKey(ident))
			return true;
		Debug.LogWarning("Intercom: unknown dialog " + ident);
		return false;
	}

	private void Changed(IntercomMessage im)
	{
		RecountStats();
		if (OnChangeMessageStatus != null)
			OnChangeMessageStatus.Invoke(im);
	}

	private void AddQuestion(string ident)
	{
		// A dialog already open or already answered is not asked again.
		if (!IsKnownDialog(ident) || FindMessage(ident) != 0)
			return;
		IntercomMessage im = new IntercomMessage();
		im.message_id = ident;
		im.is_question = true;
		im.insert_dt = DateTime.Now;
		messages.Add(++autoIncrement, im);
		Changed(im);
	}

	private void ShowMessage(string ident)
	{
		if (!IsKnownDialog(ident))
			return;
		int id = FindMessage(ident);
		if (id != 0)
		{
			if (!messages[id].is_question)
				return; // already delivered
			messages.Remove(id); // the asked question becomes the message, at the end of the list
		}
		IntercomMessage im = new IntercomMessage();
		im.message_id = ident;
		im.insert_dt = DateTime.Now;
		im.receivingTimer = receivingDelay;
		messages.Add(++autoIncrement, im);
		Changed(im);
	}

	private void RemoveQuestion(string ident)
	{
		int id = FindMessage(ident);
		if (id != 0 && messages[id].is_question)
		{
			IntercomMessage im = messages[id];
			messages.Remove(id);
			Changed(im);
		}
	}

	/// <summary>
	/// Counts down typing and reading. Reading counts only for the contact the UI has open.
	/// </summary>
	public void UpdateTick()
	{
		float dt = Time.deltaTime;
		List<IntercomMessage> changed = new List<IntercomMessage>();
		foreach (IntercomMessage im in messages.Values)
		{
			if (im.receivingTimer > 0)
			{
				im.receivingTimer -= dt;
				if (im.receivingTimer <= 0)
				{
					im.receivingTimer = 0;
					im.received_dt = DateTime.Now;
					changed.Add(im);
				}
			}
		}

		// The UI answers with SetCurrentReadingPerson.
		currentReadingPerson = string.Empty;
		if (OnRequestCurrentReadingPerson != null)
			OnRequestCurrentReadingPerson.Invoke();
		if (currentReadingPerson.Length > 0)
		{
			foreach (IntercomMessage im in messages.Values)
			{
				if (im.readTimer > 0 && im.receivingTimer <= 0 && !im.is_read)
				{
					DialogData dd = im.getDialogData();
					if (dd != null && dd.person == currentReadingPerson)
					{
						im.readTimer -= dt;
						if (im.readTimer <= 0)
						{
							im.readTimer = 0;
							im.is_read = true;
							im.read_dt = DateTime.Now;
							changed.Add(im);
						}
					}
				}
			}
		}

		if (changed.Count > 0)
		{
			RecountStats();
			foreach (IntercomMessage im in changed)
				if (OnChangeMessageStatus != null)
					OnChangeMessageStatus.Invoke(im);
		}
	}

	public void SetCurrentReadingPerson(string person_id)
	{
		currentReadingPerson = person_id;
	}

	// Messages of one contact, oldest first.
	private List<IntercomMessage> getMessages(string person_id, bool questions)
	{
		List<int> ids = new List<int>(messages.Keys);
		ids.Sort();
		List<IntercomMessage> res = new List<IntercomMessage>();
		foreach (int id in ids)
		{
			IntercomMessage im = messages[id];
			DialogData dd = im.getDialogData();
			if (im.is_question == questions && dd != null && dd.person == person_id)
				res.Add(im);
		}
		return res;
	}

	/// <summary>
	/// Includes messages still being typed (receivingTimer > 0).
	/// </summary>
	public List<IntercomMessage> getReceivedMessages(string person_id)
	{
		return getMessages(person_id, false);
	}

	public List<IntercomMessage> getActiveQuestions(string person_id)
	{
		return getMessages(person_id, true);
	}

	/// <summary>
	/// Runs the dialog's record ("DialogMessage_" + ident, made by GameScenarioController): its
	/// condition, delay, then show/remove and the dialog's own triggers.
	/// </summary>
	public void QuestionClicked(IntercomMessage im)
	{
		if (im != null && im.is_question)
			GameControl.control.gameScenario.ProcessRecordEvent("DialogMessage_" + im.message_id);
	}

	public void CloseWindow()
	{
		if (OnClose != null)
			OnClose.Invoke();
	}

	public void OpenContactList()
	{
		if (OnOpenContactList != null)
			OnOpenContactList.Invoke();
	}

	/// <summary>
	/// A contact is known once it has any message or open question. Unread counts only arrived
	/// messages.
	/// </summary>
	public void RecountStats()
	{
		stats.knownPersons.Clear();
		List<int> ids = new List<int>(messages.Keys);
		ids.Sort();
		foreach (int id in ids)
		{
			IntercomMessage im = messages[id];
			DialogData dd = im.getDialogData();
			if (dd == null)
				continue;
			if (!stats.knownPersons.ContainsKey(dd.person))
			{
				IntercomCharacter ic = new IntercomCharacter();
				ic.character_id = dd.person;
				stats.knownPersons.Add(dd.person, ic);
			}
			if (im.is_question)
				stats.knownPersons[dd.person].availableQuestions++;
			else if (!im.is_read && im.receivingTimer <= 0)
				stats.knownPersons[dd.person].unreadMessages++;
		}
	}

	private void RemoveMessages(Predicate<DialogData> drop)
	{
		List<int> ids = new List<int>();
		foreach (KeyValuePair<int, IntercomMessage> kv in messages)
		{
			DialogData dd = kv.Value.getDialogData();
			if (dd == null || drop(dd))
				ids.Add(kv.Key);
		}
		foreach (int id in ids)
			messages.Remove(id);
	}

	/// <summary>
	/// At the start of a mission: drops in-mission talk of other missions, the briefings
	/// (before_mission) of this mission, and every moment and before_next dialog. Global dialogs stay.
	/// </summary>
	public void RemoveInMissionMessages(string missionIdent)
	{
		RemoveMessages(dd =>
			(dd.actuality == DialogMessageActuality.InMission && dd.mission_id != missionIdent) ||
			(dd.actuality == DialogMessageActuality.BeforeMission && dd.mission_id == missionIdent) ||
			dd.actuality == DialogMessageActuality.Moment ||
			dd.actuality == DialogMessageActuality.BeforeNext);
	}

	/// <summary>
	/// Back at the base: drops every in_mission and moment dialog.
	/// </summary>
	public void RemoveInMissionMessagesAll()
	{
		RemoveMessages(dd =>
			dd.actuality == DialogMessageActuality.InMission ||
			dd.actuality == DialogMessageActuality.Moment);
	}

	public PDIntercom getPersistent()
	{
		PDIntercom pd = new PDIntercom();
		pd.autoIncrement = autoIncrement;
		pd.messages = new Dictionary<int, PDIntercomMessage>();
		foreach (KeyValuePair<int, IntercomMessage> kv in messages)
		{
			PDIntercomMessage pm = new PDIntercomMessage();
			pm.message_id = kv.Value.message_id;
			pm.insert_dt = kv.Value.insert_dt;
			pm.received_dt = kv.Value.received_dt;
			pm.read_dt = kv.Value.read_dt;
			pm.is_read = kv.Value.is_read;
			pm.is_question = kv.Value.is_question;
			pm.receivingTimer = kv.Value.receivingTimer;
			pd.messages.Add(kv.Key, pm);
		}
		return pd;
	}

	/// <summary>
	/// A save without intercom data loads as an empty intercom.
	/// </summary>
	public void setFromPersistent(PDIntercom pd)
	{
		Reset();
		if (pd == null || pd.messages == null)
			return;
		autoIncrement = pd.autoIncrement;
		foreach (KeyValuePair<int, PDIntercomMessage> kv in pd.messages)
		{
			IntercomMessage im = new IntercomMessage();
			im.message_id = kv.Value.message_id;
			im.insert_dt = kv.Value.insert_dt;
			im.received_dt = kv.Value.received_dt;
			im.read_dt = kv.Value.read_dt;
			im.is_read = kv.Value.is_read;
			im.is_question = kv.Value.is_question;
			im.receivingTimer = kv.Value.receivingTimer;
			messages.Add(kv.Key, im);
		}
	}
}
