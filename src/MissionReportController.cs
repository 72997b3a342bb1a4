/*
 * Shows the end-of-mission screen and hands its outcome back to the game. ShowReport reads
 * GameControl.control.currentMissionReport, fills either the success or the failure block with
 * tagged rich text, and starts a one-shot jingle. It also arms a countdown that Update uses to
 * start the matching loop jingle. The total it computes is kept in missionTotalScore and
 * currentMission until getAwardAndDestroy writes them into the mission data, so that button only
 * works after ShowReport has run with a non-null report. The other two buttons just load a scene.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class MissionReportController : MonoBehaviour {
    public GameObject missionOverlay;
    public GameObject missionFailedBlock;
    public GameObject missionSuccessBlock;
    public GameObject[] reportTexts;
    public GameObject missionFailedText;
    public GameObject missionSuccessText;
    public GameObject missionSuccessTotalText;
    public float missionTotalScore;

    public GameObject successJingle;
    public GameObject successJingleLoop;
    public GameObject failedJingle;
    public GameObject failedJingleLoop;

    MissionUserData currentMission;

    /// <summary>
    /// Seconds left before the loop jingle starts. Update only counts down while the value is at
    /// least 0.01, so the initial -1 keeps both loops idle until ShowReport arms them.
    /// </summary>
    float startSuccessLoop=-1f;
    float startFailedLoop=-1f;

    /// <summary>
    /// Formats a whole-number amount after sprite 5 by flooring its magnitude. A negative amount
    /// always gets "-", and a positive one gets "+" only if isSignMandatory is set. For example,
    /// -3.7 gives "&lt;sprite=5&gt; -3", and 2.9 with the sign flag gives "&lt;sprite=5&gt; +2".
    /// </summary>
    String ShowMoney(float money, bool isSignMandatory) {
        String result = String.Empty;
        if (Mathf.Abs(money) >= 1f) {
            if (money<0) {
                result = "<sprite=5> -"+Mathf.FloorToInt(-money).ToString();
            } else if (isSignMandatory) {
                result = "<sprite=5> +"+Mathf.FloorToInt(money).ToString();
            } else {
                result = "<sprite=5> "+Mathf.FloorToInt(money).ToString();
            }
        } else {
            // Amounts under 1 in magnitude floor to 0 and are shown unsigned, so both -0.5 and 0.6
            // give "<sprite=5> 0".
            result = "<sprite=5> "+Mathf.FloorToInt(Mathf.Abs(money)).ToString();
        }
        return result;
    }

    /// <summary>
    /// Hides all three report objects at startup so nothing shows until ShowReport activates a
    /// block.
    /// </summary>
    void Awake() {
        missionOverlay.SetActive(false);
        missionFailedBlock.SetActive(false);
        missionSuccessBlock.SetActive(false);
    }

    public void ShowReport(MissionUserData mud) {
        currentMission = mud;
		MissionReport report = GameControl.control.currentMissionReport;
		// With no report, only the text templates are filled. The overlay stays as Awake left it,
		// and currentMission is still stored.
		if (report==null) {
			GameControl.control.FillTextTemplates(reportTexts);
			return;
		}
        if (report.isSuccess) {
            missionOverlay.SetActive(true);
            missionFailedBlock.SetActive(false);
            missionSuccessBlock.SetActive(true);
            successJingle.GetComponent<AudioSource>().Play();
            // The loop is scheduled 4.998 seconds before the first clip ends. For example, a 7 s
            // clip gives a countdown of 2.002 s. If the clip is shorter than about 5.008 s, the
            // value falls below 0.01 and the loop never starts.
            startSuccessLoop = successJingle.GetComponent<AudioSource>().clip.length-4.998f;
            String text = String.Empty;
            String optionalRows = String.Empty;
            float mandatoryTotal = 0;
            float optionalTotal = 0;
            foreach (String id in report.subtasks.Keys) {
                MissionSubTask st = report.subtasks[id];
                // A completed mandatory subtask adds to both totals, so the final total includes
                // the main-task reward. Such a subtask gets no row of its own, because its amount
                // appears in the main task row.
                if (st.isMandatory && st.is_completed) {
                    mandatoryTotal += st.award;
                    optionalTotal += st.award;
                } else if (st.is_completed) {
                    optionalRows += "<sprite=3> " +st.GetName()+ "<pos=60%>"+ShowMoney(st.award,true)+"</pos>\n";
                    optionalTotal += st.award;
                } else {
                    // Subtasks that are not completed, mandatory or not, get a dash row. Row order
                    // follows the dictionary's key enumeration.
                    optionalRows += "<sprite=1> " +st.GetName()+ "<pos=60%>-</pos>\n";
                }
            }
            // The bonus-time row is always appended with a dash and adds nothing to either total.
            optionalRows += "<sprite=0> [[Report.BonusTime]]<pos=60%>-</pos>\n";

            // The main task row comes first, ahead of the optional rows gathered in optionalRows.
            text += "<sprite=3> [[Report.MainTask]]<pos=60%>" + ShowMoney(mandatoryTotal,true)+" <sprite=6> +50</pos>\n\n";
            text += optionalRows;

            missionSuccessText.GetComponent<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(text);
            missionSuccessTotalText.GetComponent<TextMeshProUGUI>().text = GameControl.control.ReplaceTags("[[Report.Total]]: " + ShowMoney(optionalTotal,true));
            // The stored score is the combined total, and getAwardAndDestroy later writes it into
            // the mission data.
            missionTotalScore = optionalTotal;
        } else {
            missionOverlay.SetActive(true);
            missionFailedBlock.SetActive(true);
            missionSuccessBlock.SetActive(false);
            failedJingle.GetComponent<AudioSource>().Play();
            // The failure loop is started on a fixed 5.2 s countdown instead of one derived from
            // the clip length.
            startFailedLoop = 5.2f;
            String reason = String.Empty;
			switch (report.shipLostReason) {
				case ShipLostReasons.IsDestroyed: reason = "Report.ReasonDestroyed"; break;
				case ShipLostReasons.IsFuelOut: reason = "Report.ReasonFuelOut"; break;
				case ShipLostReasons.IsAlive: reason = "Report.ReasonNoTargetsDone"; break;
				case ShipLostReasons.IsNotDone: reason = "Report.ReasonMainTaskNotDone"; break;

				// Any ship-lost reason not listed falls back to the destroyed message.
				default: reason = "Report.ReasonDestroyed"; break;
			}


            String text = string.Empty;
            text += "<align=center><font=\"9849 SDF Masked Red\"><size=48><color=#ff6262>[[Report.MissionFailed]]</color></size></font>\n";
            text += "<size=24>\n[["+reason+"]]</size></align>";
            missionFailedText.GetComponent<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(text);
            
            // A failed mission stores a zero score, so getAwardAndDestroy would record no award.
            missionTotalScore = 0f;
        }

        // Templates are filled on both paths, after the report texts have been set.
        GameControl.control.FillTextTemplates(reportTexts);
    }


    /// <summary>
    /// Counts both countdowns down by frame time and starts each loop jingle once, in the frame its
    /// value drops below 0.01. After that the value stays below the threshold, so the loop is not
    /// started again.
    /// </summary>
    void Update() {
        if (startSuccessLoop>= 0.01f) {
            startSuccessLoop -= Time.deltaTime;
            if (startSuccessLoop < 0.01f) {
                successJingleLoop.GetComponent<AudioSource>().Play();
            }
        }

        if (startFailedLoop>= 0.01f) {
            startFailedLoop -= Time.deltaTime;
            if (startFailedLoop < 0.01f) {
                failedJingleLoop.GetComponent<AudioSource>().Play();
            }
        }
    }

    public void replayMissionBtn() {
        LoadingScreenManager.LoadScene("SceneAsteroid");
    }

    public void returnToBaseBtn() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("SelectLevelScene");
    }

    /// <summary>
    /// Writes the shown result into the mission data that ShowReport stored, sends it and returns
    /// to level selection. Nothing happens while there is no current report.
    /// </summary>
    public void getAwardAndDestroy() {
        AstData ad = GameControl.control.getCurrentAsteroidData();
		MissionReport report = GameControl.control.currentMissionReport;
        MissionUserData mud = currentMission;
		if (report!=null) {
            mud.totalAward = missionTotalScore;
            mud.status = MissionStatus.JustCompleted;
            // The asteroid data is set to one activated bomb and a negative countdown.
            ad.n_bombs_activated = 1;
            ad.time_to_boom = -100f;
            mud.timeConsumed = report.totalTime;

            // Called after every field of mud has been set, so the sent report includes the award,
            // status and time consumed.
            GameControl.control.sendWebReport(mud,report);


            UnityEngine.SceneManagement.SceneManager.LoadScene("SelectLevelScene");
        }
    }
}
