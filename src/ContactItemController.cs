using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One contact on the intercom's contact grid: face, open questions and unread messages.
/// </summary>
public class ContactItemController : MonoBehaviour
{
	public delegate void OnClickHandler(string person_id);
	public event OnClickHandler OnClick;

	public Image iconImage;
	public Text questionsText; // open questions, empty when none
	public Text unreadText; // unread messages, empty when none

	private string personId = string.Empty;

	public void Show(string person_id, Sprite icon, int availableQuestions, int unreadMessages)
	{
		personId = person_id;
		// Named after the contact so each cell can be told apart.
		gameObject.name = "Contact_" + person_id;
		iconImage.sprite = icon;
		questionsText.text = availableQuestions > 0 ? availableQuestions.ToString() : string.Empty;
		unreadText.text = unreadMessages > 0 ? unreadMessages.ToString() : string.Empty;
	}

	// The Button's onClick.
	public void OnBtnClick()
	{
		if (OnClick != null)
			OnClick.Invoke(personId);
	}
}
