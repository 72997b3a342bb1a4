/*
 * Runs a one-shot show animation on a UI Text: fade in from transparent over timeFadeIn, hold
 * initialColor for timeToShow, fade out over timeFadeOut, then leave the text transparent.
 * startSequence arms it, Update steps through the phases by time, and step -1 means idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFadeOut : MonoBehaviour
{
  public Color initialColor;
  public float timeFadeIn;
  public float timeToShow = 2.0f;
  public float timeFadeOut = 0.5f;
  float stepStartTime;
  float nextStepTime;

  int step = -1;

  void Start()
  {

  }


  // Update is called once per frame
  void Update()
  {
    if (step >= 0)
    {
      if (Time.time >= nextStepTime)
      {
        // Only one phase advances per frame, and the new phase starts at the old end time rather
        // than now, so late frames do not stretch the schedule.
        step++;
        stepStartTime = nextStepTime;
        nextStepTime = stepStartTime + (step == 1 ? timeFadeIn : (step == 2 ? timeToShow : (step == 3 ? timeFadeOut : 0.0f)));
      }

      // A zero-length step is already over, so its color lands on the end value.
      float pos = nextStepTime > stepStartTime ? (Time.time - stepStartTime) / (nextStepTime - stepStartTime) : 1f;

      switch (step)
      {
        case 1:
          {
            Color cA = initialColor;
            cA.a = 0.0f;
            GetComponent<Text>().color = Color.Lerp(cA, initialColor, pos);
            break;
          }
        case 2:
          {
            GetComponent<Text>().color = initialColor;
            break;
          }
        case 3:
          {
            Color cB = initialColor;
            cB.a = 0.0f;
            GetComponent<Text>().color = Color.Lerp(initialColor, cB, pos);
            break;
          }
        // Step 4 and beyond leave the text transparent and go idle until startSequence is called
        // again.
        default:
          {
            Color cC = initialColor;
            cC.a = 0.0f;
            GetComponent<Text>().color = cC;
            step = -1;
            break;
          }
      }

    }
  }

  public void startSequence()
  {
    step = 0;
    stepStartTime = Time.time;
    // Setting the end time to now makes the next Update move straight into step 1.
    nextStepTime = Time.time;
  }
}
