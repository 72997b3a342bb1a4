using UnityEngine;
using TMPro;

/// <summary>
/// Mission panel of the select-level screen: lists the missions of the current stage with their
/// status.
/// </summary>
public class MissionControlPanel : MonoBehaviour
{
	// TextMeshProUGUI for the list.
	public GameObject missionsText;

	public void ShowPanel()
	{
		string header = GameControl.control.ReplaceTags("[[MissionPanel.Header]]");
		Camera.main.GetComponent<SelectLevelController>().setHeaderText("<color=#ff812e>" + header + "</color>");

		PlayerData pd = GameControl.control.playerData;
		string text = string.Empty;
		foreach (string ident in pd.getAvailableMissionsAtStage(pd.currentStage))
		{
			MissionUserData musd = pd.getMissionUserData(ident);
			MissionData misd = musd.getMissionLib();
			if (text.Length > 0)
				text += "\n";
			text += misd.getMissionName() + " - " + statusName(musd, misd);
		}
		missionsText.GetComponent<TextMeshProUGUI>().text = text;

		gameObject.SetActive(true);
	}

	// Called by the panel's close Button: back to the asteroids, as the select-level screen does.
	public void OnCloseBtnClick()
	{
		Camera.main.GetComponent<SelectLevelController>().ActivatePanel(SLCPanel.Asteroids, true, true);
	}

	private string statusName(MissionUserData musd, MissionData misd)
	{
		// Missions above the player's level are shown locked, as on the asteroid map.
		if (misd.level > GameControl.control.playerData.currentLevel)
			return GameControl.control.GetBestTranslatedPart("Locked, rank|Закрыта, ранг") + " " + misd.level;
		string s;
		switch (musd.status)
		{
		case MissionStatus.New: s = "New|Новая"; break;
		case MissionStatus.TaskGiven: s = "In progress|Выполняется"; break;
		case MissionStatus.Completed: s = "Completed|Завершена"; break;
		default: s = "Done|Выполнена"; break;
		}
		return GameControl.control.GetBestTranslatedPart(s);
	}
}
