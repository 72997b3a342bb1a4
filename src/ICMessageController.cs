using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A received message in the conversation: the player's question (if the dialog has one) above
/// the contact's answer, or "..." while the contact is still typing.
/// </summary>
public class ICMessageController : MonoBehaviour
{
	public Text questionText;
	public Text answerText;
	public GameObject unreadMark; // shown until the message is read
	public float lineHeight = 24;
	public int charsPerLine = 40;
	public float padding = 10;
	public float totalHeight;

	/// <summary>
	/// Height of a text wrapped at charsPerLine, e.g. 90 characters at 40 a line take 3 lines.
	/// </summary>
	public static float TextHeight(string s, int charsPerLine, float lineHeight)
	{
		int lines = 0;
		foreach (string l in s.Split('\n'))
			lines += Mathf.Max(1, (l.Length + charsPerLine - 1) / charsPerLine);
		return lines * lineHeight;
	}

	public void RenderMessage(IntercomMessage im, float top)
	{
		DialogData dd = im.getDialogData();
		string q = dd.getQuestion();
		float qh = q.Length > 0 ? TextHeight(q, charsPerLine, lineHeight) + padding : 0;
		questionText.gameObject.SetActive(q.Length > 0);
		questionText.text = q;
		questionText.transform.localPosition = new Vector3(questionText.transform.localPosition.x, -padding, 0);

		answerText.text = im.receivingTimer > 0 ? "..." : dd.getAnswer();
		answerText.transform.localPosition = new Vector3(answerText.transform.localPosition.x, -padding - qh, 0);
		unreadMark.SetActive(!im.is_read);

		totalHeight = qh + TextHeight(answerText.text, charsPerLine, lineHeight) + padding * 2;
		transform.localPosition = new Vector3(0, -top, 0);
	}
}
