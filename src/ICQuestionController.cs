using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An open question the player can ask; dimmed and not clickable while a message is arriving.
/// </summary>
public class ICQuestionController : MonoBehaviour
{
	public delegate void OnClickHandler(IntercomMessage im);
	public event OnClickHandler OnClick;

	public Text questionText;
	public float lineHeight = 24;
	public int charsPerLine = 40;
	public float padding = 10;
	public float totalHeight;

	private IntercomMessage message;
	private bool clickable;

	public void RenderMessage(IntercomMessage im, float top, bool isClickable)
	{
		message = im;
		clickable = isClickable;
		// Named after the dialog so each question can be told apart.
		gameObject.name = "Question_" + im.message_id;
		questionText.text = im.getDialogData().getQuestion();
		questionText.color = new Color(1, 1, 1, isClickable ? 1f : 0.5f);
		totalHeight = ICMessageController.TextHeight(questionText.text, charsPerLine, lineHeight) + padding * 2;
		transform.localPosition = new Vector3(0, -top, 0);
	}

	// The Button's onClick.
	public void OnBtnClick()
	{
		if (clickable && OnClick != null)
			OnClick.Invoke(message);
	}
}
