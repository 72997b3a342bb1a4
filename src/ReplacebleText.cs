/*
 * Keeps the original text of a UI Text or TextMeshProUGUI as a template and rewrites the shown
 * text from it with GameControl's tag replacement.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ReplacebleText : MonoBehaviour
{
    public bool is_copied = false;
    public string textTemplate = string.Empty;

    // Use this for initialization
    void Start()
    {
        // The first text seen is kept as the template, so later replacements always start from the
        // text with its tags.
        copySafely();
    }

    public void copySafely()
    {
        if (!is_copied)
        {
            textTemplate = (GetComponent<UnityEngine.UI.Text>() != null) ? GetComponent<UnityEngine.UI.Text>().text :
                                (GetComponent<TextMeshProUGUI>() != null) ? GetComponent<TextMeshProUGUI>().text :
                                    string.Empty;
            is_copied = true;
        }
    }
    public void replaceTags(Dictionary<string, string> dict)
    {
        // Captures the template even when replaceTags runs before Start.
        copySafely();

        // A UI Text takes precedence; a TextMeshProUGUI is used only if there is no UI Text.
        if (GetComponent<UnityEngine.UI.Text>() != null)
        {
            GetComponent<UnityEngine.UI.Text>().text = GameControl.control.ReplaceTags(textTemplate, dict);
        }
        else if (GetComponent<TextMeshProUGUI>() != null)
        {
            GetComponent<TextMeshProUGUI>().text = GameControl.control.ReplaceTags(textTemplate, dict);
        }
    }
}
