using UnityEngine;
using TMPro;

/// <summary>
/// Shows temp_color while Time.time has not passed stop_time, and the color captured at Start
/// afterwards. Setting stop_time ahead therefore flashes the text.
/// </summary>
public class MoneyTextAnimation : MonoBehaviour {
    public Color normal_color;

    public float stop_time;

    public Color temp_color;

    void Start() {
        normal_color = GetComponent<TextMeshProUGUI>().color;
    }

    void Update() {
        if (stop_time < Time.time) 
        {
            GetComponent<TextMeshProUGUI>().color = normal_color;
        }
        else
        {
            GetComponent<TextMeshProUGUI>().color = temp_color;
        }
    }
}
