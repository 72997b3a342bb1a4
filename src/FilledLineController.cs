/*
 * Shows a value against a maximum as a partly filled UI image, with an optional "value / max"
 * label shown or hidden on each setValue call.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilledLineController : MonoBehaviour
{
    public bool isShowText = true;
    public GameObject controlObj;
    public GameObject fillerObj;
	public GameObject textObj;

    // Use this for initialization
    void Start()
    {
		
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setValue(int value, int max)
    {
        // Float division keeps the fraction, so 3 of 4 fills 0.75; a value above max fills fully
        // and a negative one fills nothing.
        float perc = Mathf.Clamp01((float)value / (float)max);
        fillerObj.GetComponent<Image>().fillAmount = perc;

        if (isShowText)
        {
            textObj.SetActive(true);
			textObj.GetComponent<Text> ().text = string.Format ("{0:D}", value) + " / " + string.Format ("{0:D}", max);
        }else{
            textObj.SetActive(false);
        }
    }
}
