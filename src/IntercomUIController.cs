/*
 * Unity UI for an in-game intercom that switches between a grid of known contacts and one
 * contact's message thread with answerable questions. Initialize subscribes to the Intercom's
 * events, which drive these views, and OnDestroy unsubscribes them; Update forwards a tick to the
 * intercom each frame. currentUIStatus and currentPerson record which view is open, so status
 * changes redraw only what is visible. Window visibility is requested through OnRequestShow and
 * left to its listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntercomUIController : MonoBehaviour {

	/// <summary>
	/// Icon cell size in UI units; with four columns and three rows, the contact grid holds at most
	/// twelve contacts.
	/// </summary>
	private const float iconSize = 115;
	private const int iconsPerRow = 4;
	private const int maxRows = 3;

	public GameObject MainWindow;
	public GameObject ScrollView;
	public GameObject ContactList;
	public GameObject ContactGrid;
	public GameObject ContactItemPrefab;
	public GameObject MessageList;
	public GameObject ContactIcon;
	public GameObject ContactName;
	public GameObject ContactStatus;
	public GameObject MessageContent;
	public GameObject MessagePrefab;
	public GameObject SendMsgHeaderPrefab;
	public GameObject QuestionPrefab;
	public IntercomUIStatus currentUIStatus;

	private Intercom intercom;
	private bool isStarted;
	public string currentPerson = string.Empty;

	public delegate void OnRequestShowHandler (bool isOpen);
	/// <summary>
	/// Raised with true when a list opens and with false on close; the opening and closing paths
	/// here never set MainWindow active themselves.
	/// </summary>
	public event OnRequestShowHandler OnRequestShow;
	private void Awake() {
	}

	/// <summary>
	/// Detaches the same five handlers that Initialize attached, so a destroyed panel stops
	/// receiving intercom callbacks.
	/// </summary>
	private void OnDestroy () {
		if (intercom != null) {
			intercom.OnChangeMessageStatus -= ChangeMessageStatus;
			intercom.OnClose -= CloseMainWindow;
			intercom.OnOpenContactList -= OpenContactList;
			intercom.OnOpenMessageList -= OpenMessageList;
			intercom.OnRequestCurrentReadingPerson -= RequestCurrentReadingPerson;
		}
	}

	// Use this for initialization
	private void Start () {
	}

	/// <summary>
	/// Must run before the panel is used, because Update, question clicks and message drawing all
	/// do nothing without an intercom.
	/// </summary>
	public void Initialize(Intercom ic) {
		intercom = ic;

		isStarted = true;
		if (intercom != null) {
			intercom.OnChangeMessageStatus += ChangeMessageStatus;
			intercom.OnClose += CloseMainWindow;
			intercom.OnOpenContactList += OpenContactList;
			intercom.OnOpenMessageList += OpenMessageList;
			intercom.OnRequestCurrentReadingPerson += RequestCurrentReadingPerson;

		}
	}

	// Update is called once per frame
	private void Update () {
		if (intercom != null) {
			intercom.UpdateTick();
		}
	}

	/// <summary>
	/// Answers the intercom's query with the person whose thread is open, or with an empty string
	/// when the grid is shown or nothing is shown.
	/// </summary>
	public void RequestCurrentReadingPerson() {
		if (intercom != null) {
			if (currentUIStatus == IntercomUIStatus.MessageList) {
				intercom.SetCurrentReadingPerson (currentPerson);
			} else {
				intercom.SetCurrentReadingPerson (string.Empty);
			}
		}
	}

	/// <summary>
	/// Only the visible view is redrawn. In the thread view, changes to other people's messages are
	/// ignored, and the redraw keeps the current scroll position.
	/// </summary>
	public void ChangeMessageStatus (IntercomMessage im) {
		if (currentUIStatus == IntercomUIStatus.ContactList) {
			DrawContactList();
		} else if (currentUIStatus == IntercomUIStatus.MessageList) {
			if (im.getDialogData().person == currentPerson) {
				DrawMessageList(currentPerson, false);
			}
		}
	}

	public bool IsMainWindowActive() {
		return MainWindow.activeSelf;
	}

	public void Show(bool isShow) {
		MainWindow.SetActive (isShow);
	}

	public void CloseMainWindow() {
		if (OnRequestShow != null) {
			OnRequestShow.Invoke (false);
		}
		currentUIStatus = IntercomUIStatus.None;
	}

	public void OpenContactList() {
		if (OnRequestShow != null) {
			OnRequestShow.Invoke (true);
		}
		ContactList.SetActive (true);
		MessageList.SetActive (false);

		DrawContactList ();
		currentUIStatus = IntercomUIStatus.ContactList;
	}

	/// <summary>
	/// Clears and rebuilds the grid, placing icons left to right from the top-left corner and
	/// stopping after three full rows. Contacts missing from the character library are logged and
	/// skipped without using a cell.
	/// </summary>
	public void DrawContactList() {
		float iconW = iconSize;
		float iconH = iconSize;

		GameControl.control.removeChildObjects (ContactGrid);

		Dictionary<string, CharacterData> chlib = GameControl.control.missions.getCharactersLibrary ();

		int colCnt = 0;
		int rowCnt = 0;
		// A half-size offset moves the origin from the centre of the grid rect to its top-left
		// corner.
		Vector2 fixPos = - new Vector2(ContactGrid.transform.rectTransform().rect.width, ContactGrid.transform.rectTransform().rect.height)/2;
		foreach (IntercomCharacter ic in intercom.stats.knownPersons.Values) {
			if (chlib.ContainsKey (ic.character_id)) {
				CharacterData charData = chlib [ic.character_id];

				// Example: column 2, row 1 lands at x = 230 + 57.5 - width/2 and y = -115 - 57.5 +
				// height/2.
				Vector3 pos = new Vector3 (iconW * colCnt + iconW / 2 + fixPos.x, -iconH * rowCnt - iconH / 2 - fixPos.y, 0);
				GameObject cio = Instantiate (ContactItemPrefab, ContactGrid.transform);
				cio.transform.localPosition = pos;
				cio.GetComponent<ContactItemController> ().Show (ic.character_id, charData.getSprite(), ic.availableQuestions, ic.unreadMessages);
				// Clicking an icon opens that contact's thread.
				cio.GetComponent<ContactItemController> ().OnClick += OpenMessageList;

				colCnt++;
				if (colCnt >= iconsPerRow) {
					colCnt = 0;
					rowCnt++;

					if (rowCnt >= maxRows) {
						break;
					}
				}
			} else {
				Debug.Log ("Unknown character! " + ic.character_id);
			}
		}
	}

	/// <summary>
	/// Switches to the thread view and scrolls to the first unread message. currentPerson is set
	/// after drawing, which is fine because DrawMessageList uses its parameter instead.
	/// </summary>
	public void OpenMessageList(string person_id) {
		if (OnRequestShow != null) {
			OnRequestShow.Invoke (true);
		}
		ContactList.SetActive (false);
		MessageList.SetActive (true);
	
		DrawMessageList (person_id, true);
		currentUIStatus = IntercomUIStatus.MessageList;
		currentPerson = person_id;
	}

	/// <summary>
	/// Rebuilds the thread from top to bottom: received messages, then a header with the question
	/// count, then clickable questions. Each piece is stacked by its rendered height, and the
	/// content is then sized to the total. With resetPosition, the view jumps to the first unread
	/// or still-arriving message; without it, the previous scroll offset is carried over to the new
	/// height.
	/// </summary>
	public void DrawMessageList(string person_id, bool resetPosition) {
		// Captured before the rebuild so the old scroll offset can be kept when resetPosition is
		// false.
		float oldHeight = MessageContent.transform.rectTransform ().sizeDelta.y;
		float oldNormPos = ScrollView.GetComponent<ScrollRect> ().verticalNormalizedPosition;

		Dictionary<string, CharacterData> chlib = GameControl.control.missions.getCharactersLibrary();
		if (chlib != null && intercom != null) {
			CharacterData charData = chlib [person_id];
			ContactIcon.GetComponent<Image> ().sprite = charData.getSprite();
			ContactName.GetComponent<Text> ().text = charData.getName();
			ContactStatus.GetComponent<Text> ().text = charData.getPosition();


			GameControl.control.removeChildObjects (MessageContent);
			List<IntercomMessage> ims = intercom.getReceivedMessages (person_id);
			float curHeight = 0;

			float unreadPos = curHeight;
			bool isUnreadFound = false;
			bool isReceivingMessages = false;
			foreach (IntercomMessage im in ims) {
				GameObject go = Instantiate (MessagePrefab, new Vector3(0,0,0), Quaternion.identity, MessageContent.transform);
				// Unread, non-question messages get a short read timer when first shown; a message
				// whose timer is already counting keeps it.
				if (im.readTimer > 0) {
				} else if (!im.is_question && !im.is_read) {
					im.readTimer = 0.2f;
				}

				ICMessageController icmc = go.GetComponent<ICMessageController> ();
				icmc.RenderMessage (im, curHeight);

				if (im.receivingTimer > 0) {
					isReceivingMessages = true;
				}

				// Remembers the top of the first message that is unread or still arriving; if
				// there is none, the scroll target becomes the end of the message list.
				if (!im.is_read || im.receivingTimer > 0) {
					if (!isUnreadFound) {
						unreadPos = curHeight;
						isUnreadFound = true;
					}
				}
				curHeight += icmc.totalHeight;
			}

			if (!isUnreadFound) {
				unreadPos = curHeight;
			}

			List<IntercomMessage> questions = intercom.getActiveQuestions (person_id);
			GameObject hgo = Instantiate (SendMsgHeaderPrefab, new Vector3(0,0,0), Quaternion.identity, MessageContent.transform);
			ICSendMsgHeaderController hicmc = hgo.GetComponent<ICSendMsgHeaderController> ();
			hicmc.RenderMessage (questions.Count, curHeight);
			curHeight += hicmc.totalHeight;

			foreach (IntercomMessage im in questions) {
				GameObject go = Instantiate (QuestionPrefab, new Vector3(0,0,0), Quaternion.identity, MessageContent.transform);
				ICQuestionController icmc = go.GetComponent<ICQuestionController> ();
				// The flag passed here is false while any message is still being received.
				icmc.RenderMessage (im, curHeight, !isReceivingMessages);
				icmc.OnClick += OnQuestionClick;
				curHeight += icmc.totalHeight;
			}

			MessageContent.transform.rectTransform ().sizeDelta = new Vector2 (MessageContent.transform.rectTransform ().sizeDelta.x, curHeight);
			MessageContent.transform.rectTransform().localPosition = new Vector3 (0, 0, 0);


			Vector2 fullViewRect = ScrollView.GetComponent<ScrollRect> ().transform.rectTransform().sizeDelta;
			if (resetPosition) {
				float newNormPos = 0;
				// Content that fits inside the viewport is pinned to the top, which is position 1.
				if (curHeight <= fullViewRect.y) {
					newNormPos = 1;
				} else {
					// Example: content 1000, viewport 400 and first unread at 300 give 1 - 300/600
					// = 0.5, which places that message at the top of the view.
					newNormPos = Mathf.Clamp01(1 - (unreadPos / (curHeight - fullViewRect.y)));
				}
				ScrollView.GetComponent<ScrollRect> ().verticalNormalizedPosition = newNormPos;
			} else {
				float newNormPos = 0;
				if (curHeight <= fullViewRect.y) {
					newNormPos = 1;
				} else {
					// Keeps the same pixel distance from the top. Example: old height 800,
					// viewport 400 and old position 0.5 mean 200 px down; at new height 1000 the
					// result is 1 - 200/600 ≈ 0.667.
					newNormPos = 1-(1 - oldNormPos) * (oldHeight - fullViewRect.y) / (curHeight - fullViewRect.y);
				}
				ScrollView.GetComponent<ScrollRect> ().verticalNormalizedPosition = newNormPos;
			}
		}
	}

	public void OnQuestionClick(IntercomMessage im) {
		if (intercom != null) {
			intercom.QuestionClicked (im);
		}
	}

}
