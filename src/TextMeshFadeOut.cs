/*
 * Same timed fade-in, hold and fade-out sequence as TextFadeOut, applied to a TextMeshProUGUI
 * instead of a UI Text. startSequence arms it, Update advances one phase per frame once its time
 * is up, and step -1 means idle.
 */
using UnityEngine;
using TMPro;

public class TextMeshFadeOut : MonoBehaviour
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
        step++;
        stepStartTime = nextStepTime;
        nextStepTime = stepStartTime + (step == 1 ? timeFadeIn : (step == 2 ? timeToShow : (step == 3 ? timeFadeOut : 0.0f)));
      }

      // pos is the fraction of the current phase elapsed: 0.25 s into the default 0.5 s fade-out
      // gives 0.5, and Color.Lerp clamps it to 0..1 if a frame overshoots.
      float pos = (Time.time - stepStartTime) / (nextStepTime - stepStartTime);

      switch (step)
      {
        case 1:
          {
            Color cA = initialColor;
            cA.a = 0.0f;
            GetComponent<TextMeshProUGUI>().color = Color.Lerp(cA, initialColor, pos);
            break;
          }
        case 2:
          {
            GetComponent<TextMeshProUGUI>().color = initialColor;
            break;
          }
        case 3:
          {
            Color cB = initialColor;
            cB.a = 0.0f;
            GetComponent<TextMeshProUGUI>().color = Color.Lerp(initialColor, cB, pos);
            break;
          }
        default:
          {
            Color cC = initialColor;
            cC.a = 0.0f;
            GetComponent<TextMeshProUGUI>().color = cC;
            // After the fade-out the text stays transparent, and step -1 stops Update until the
            // next startSequence.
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
    // With both times set to now, the first Update enters step 1 and schedules the fade-in.
    nextStepTime = Time.time;
  }
}
