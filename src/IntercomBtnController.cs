using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The intercom button: raises OnClick and shows how many received messages are unread.
/// </summary>
public class IntercomBtnController : MonoBehaviour
{
	public delegate void OnClickHandler();
	public event OnClickHandler OnClick;

	public Text unreadText; // unread count, empty when none

	private Intercom intercom;

	public void Initialize(Intercom ic)
	{
		if (intercom != null)
			intercom.OnChangeMessageStatus -= ChangeMessageStatus;
		intercom = ic;
		intercom.OnChangeMessageStatus += ChangeMessageStatus;
		ShowUnread();
	}

	private void OnDestroy()
	{
		if (intercom != null)
			intercom.OnChangeMessageStatus -= ChangeMessageStatus;
	}

	// The Button's onClick.
	public void OnBtnClick()
	{
		if (OnClick != null)
			OnClick.Invoke();
	}

	private void ChangeMessageStatus(IntercomMessage im)
	{
		ShowUnread();
	}

	private void ShowUnread()
	{
		int unread = 0;
		foreach (IntercomCharacter ic in intercom.stats.knownPersons.Values)
			unread += ic.unreadMessages;
		unreadText.text = unread > 0 ? unread.ToString() : string.Empty;
	}
}
