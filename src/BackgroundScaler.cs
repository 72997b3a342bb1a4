/*
 * Sizes a UI Image to cover a 480-unit-high reference area while keeping the picture's aspect
 * ratio. The size is recomputed whenever the screen size changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundScaler : MonoBehaviour
{
    int lastSizeX;
    int lastSizeY;

    void Start()
    {
        UpdateSize();
    }

    void UpdateSize()
    {
        lastSizeX = Screen.width;
        lastSizeY = Screen.height;

        var txt = GetComponent<Image>().mainTexture;

        var screenRatio = (float)lastSizeY / lastSizeX;
        float picRatio = (float)txt.height / txt.width;

        float innerH;
        float innerW;

        // A relatively taller picture fills the width and overflows vertically; otherwise the
        // height is fixed at 480. Example: a 1920x1080 screen (ratio 0.5625) with a square picture
        // gives about 853x853.
        if (picRatio > screenRatio)
        {
            innerW = 480.0f / screenRatio;
            innerH = innerW * picRatio;
        } else
        {
            innerH = 480;
            innerW = innerH / picRatio;

        }

        GetComponent<RectTransform>().sizeDelta = new Vector2(innerW, innerH);

    }

    void Update()
    {
        if ((lastSizeY != Screen.height) || (lastSizeX != Screen.width))
        {
            UpdateSize();
        }
    }

}
