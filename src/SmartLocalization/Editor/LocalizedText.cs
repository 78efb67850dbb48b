using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        private Text textObject;

        /// <summary>
        /// The key that the localized component will return - change this to be able
        /// to return other keys
        /// </summary>
        public string localizedKey  = "INSERT_KEY_HERE";

        /// <summary>
        /// Simplified way of getting a text component then
        /// subscribing to the event
        /// </summary>
        void Start()
        {   
            textObject = GetComponent<Text>();

            LanguageManager languageManager = LanguageManager.Instance;
            // Subscribe, then apply once, so the label shows the current language at start rather
            // than only after the next change.
            languageManager.OnChangeLanguage += new ChangeLanguageEventHandler(OnChangeLanguage);
            OnChangeLanguage(languageManager);
        }

        /// <summary>
        /// Unsubscribe from event + good practice 
        /// </summary>
        void OnDestroy()
        {
            // Skips unsubscribing when no manager exists, as can happen while the scene closes.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        /// <summary>
        /// Called from the event.  Simply returns translated value for the
        /// desired key.
        /// </summary>
        /// 
        /// <param name="languageManager">
        /// This parameter is not used here.
        /// </param>
        void OnChangeLanguage(LanguageManager languageManager)
        {
            // Reads from the singleton, so the argument is ignored.
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
