/*
 * Sets the header above a contact's open questions to a translated ask label with the count, or a
 * no-questions label, and places it top units down.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The header above the open questions of a conversation.
/// </summary>
public class ICSendMsgHeaderController : MonoBehaviour
{
	public Text headerText;
	public float height = 40;
	public float totalHeight;

	public void RenderMessage(int questionsCount, float top)
	{
		if (questionsCount > 0)
			headerText.text = GameControl.control.GetBestTranslatedPart("Ask|Спросить") + " (" + questionsCount + "):";
		else
			headerText.text = GameControl.control.GetBestTranslatedPart("No questions|Нет вопросов");
		// The height is fixed whatever the text, unlike a question's, which is measured from its
		// text.
		totalHeight = height;
		transform.localPosition = new Vector3(0, -top, 0);
	}
}
