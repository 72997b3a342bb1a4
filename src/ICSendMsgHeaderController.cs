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
		bool ru = GameControl.control.getCurrentLanguage() == "ru";
		if (questionsCount > 0)
			headerText.text = (ru ? "Спросить" : "Ask") + " (" + questionsCount + "):";
		else
			headerText.text = ru ? "Нет вопросов" : "No questions";
		totalHeight = height;
		transform.localPosition = new Vector3(0, -top, 0);
	}
}
