/*
 * Shows a growing logo for maxTime seconds, then loads the StartMenu scene in the background and
 * switches to it once the load is ready. Start waits out the same window that Update uses for the
 * scaling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour
{
  public GameObject logo;
  float startTime;
  AsyncOperation aop;
  float maxTime = 3.0f;
  IEnumerator Start()
  {
    startTime = Time.time;

    yield return new WaitForSeconds(maxTime);

    aop = SceneManager.LoadSceneAsync("StartMenu");
    // With activation held back, progress stops at 0.9, which is why the wait loop checks for 0.9
    // rather than 1.
    aop.allowSceneActivation = false;

    StartCoroutine(WaitUntilSceneLoads());
  }

  //switch
  IEnumerator WaitUntilSceneLoads()
  {
    while (aop.progress < 0.9f)
    {
      yield return new WaitForSeconds(0.1f);
    }
    //切换场景
    aop.allowSceneActivation = true;
    Debug.Log("Activate scene");
  }

  void Update()
  {
    if (Time.time < startTime + maxTime)
    {
      float p = (Time.time - startTime) / maxTime;

      // Scale grows linearly from 15 at the start to 19 after maxTime.
      float sc = p * 4.0f + 15.0f;
      logo.transform.rectTransform().localScale = new Vector3(sc, sc, 1.0f);
    }
  }
}
