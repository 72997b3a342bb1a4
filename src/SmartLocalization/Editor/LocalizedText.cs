using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    // Updates a text element that contains a localized string, and updates when the language is changed
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {	
        Text textObject;	// The text UI element we wish to localize
        public string localizedKey = "INSERT_KEY_HERE";	// The key of localized text within the language dictionary

        void Start()
        {
            textObject	= GetComponent<Text>();	// Cache our text component

            LanguageManager lm = LanguageManager.Instance;
            lm.OnChangeLanguage += new ChangeLanguageEventHandler(OnChangeLanguage);

            // Applies the current language now, because the event fires only on later changes.
            OnChangeLanguage(lm);
        }

        void OnDestroy()
        {
            if (LanguageManager.HasInstance)
            {
                // Removal with a new delegate works because delegates compare equal by target and
                // method, so this instance's handler is removed.
                LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(OnChangeLanguage);
            }
        }

        // Called when the language is changed, updates this element's value
        void OnChangeLanguage(LanguageManager languageManager)
        {	
            // Reads the text through LanguageManager.Instance rather than the passed manager.
            textObject.text	= LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
