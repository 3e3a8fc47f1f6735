/*
 * Sets the sibling UI Text to the localizedStrings entry for Localization.DefaultLanguage on Awake
 * and again on OnBecameVisible, using an empty English default when no entry matches.
 */
using UnityEngine;
using UniLinq;

public class LocalizedText : MonoBehaviour
{
    [SerializeField] LocalizedString[] localizedStrings;

    private void Awake()
    {
        LocalizeText();
    }

    private void OnBecameVisible()
    {
      LocalizeText();
    }

    private void LocalizeText()
    {
        LocalizedString localizedString = LocalizedTextForLanguage(Localization.DefaultLanguage);
        GetComponent<UnityEngine.UI.Text>().text = localizedString.text;
    }

    [ContextMenu("Cycle localization")]
    private void CycleLocalization()
    {
        // The shown text must equal some entry's text or First throws; the menu then advances to
        // the next entry, wrapping from the last to index 0.
        LocalizedString currentLocalizedString = localizedStrings
            .Where(localization => localization.text == GetComponent<UnityEngine.UI.Text>().text).First();
        int nextItemIndex = localizedStrings.ToList().IndexOf(currentLocalizedString);
        nextItemIndex = (nextItemIndex + 1 < localizedStrings.Length) ? nextItemIndex + 1 : 0;
        GetComponent<UnityEngine.UI.Text>().text = localizedStrings[nextItemIndex].text;
    }

    private LocalizedString LocalizedTextForLanguage(SystemLanguage language)
    {
        // With several entries for one language, the first in the array wins.
        return localizedStrings.Where(localization => localization.language == language).DefaultIfEmpty(LocalizedString.Default).First();
    }

    [System.Serializable]
    public struct LocalizedString
    {
        public SystemLanguage language;
        public string text;
        public float characterSize;

        public static LocalizedString Default
        {
            get
            {
                // Default text is empty, so a language with no entry clears the label.
                return new LocalizedString() { language = SystemLanguage.English, text = string.Empty, characterSize = 12.0f };
            }
        }
    }
}
