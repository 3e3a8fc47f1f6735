/*
 * Applies the localizedStrings entry for Localization.DefaultLanguage to the sibling TextMesh,
 * setting both text and characterSize, on Awake and on OnBecameVisible. A missing language falls
 * back to an empty English entry of size 12. The ItShouldSay methods are self-checks that
 * overwrite localizedStrings with three sample entries and log an error when lookup returns the
 * wrong text.
 */
using UnityEngine;
using System.Linq;

public class LocalizedTextMesh : MonoBehaviour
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
        GetComponent<TextMesh>().text = localizedString.text;
        // On fallback the size becomes 12 and the text empty.
        GetComponent<TextMesh>().characterSize = localizedString.characterSize;
    }

    [ContextMenu("Cycle localization")]
    private void CycleLocalization()
    {
        // Editor-only cycling compares the shown text against each entry; if none matches, First
        // throws.
        LocalizedString currentLocalizedString = localizedStrings
            .Where(localization => localization.text == GetComponent<TextMesh>().text).First();
        int nextItemIndex = localizedStrings.ToList().IndexOf(currentLocalizedString);
        // With three entries and the current one at index 2, the next index wraps to 0.
        nextItemIndex = (nextItemIndex + 1 < localizedStrings.Length) ? nextItemIndex + 1 : 0;
        // Only the text is cycled; characterSize keeps the value last set.
        GetComponent<TextMesh>().text = localizedStrings[nextItemIndex].text;
    }

    private LocalizedString LocalizedTextForLanguage(SystemLanguage language)
    {
        // Entries are matched by language alone; the first match wins, and Default is returned for
        // an empty array or no match.
        return localizedStrings.Where(localization => localization.language == language).DefaultIfEmpty(LocalizedString.Default).First();
    }
    
    /// <summary>
    /// Replaces the serialized entries, so running it on a configured component discards them.
    /// </summary>
    private void ItShouldSayHallo()
    {
        localizedStrings = new [] { new LocalizedString() { language = SystemLanguage.English, text = "Hello" }, new LocalizedString() { language = SystemLanguage.German, text = "Hallo" }, new LocalizedString() { language = SystemLanguage.Chinese, text = "你好" } };
        var text = LocalizedTextForLanguage(SystemLanguage.German).text;
        if (text != "Hallo") Debug.LogError("Test Failed: ItShouldSayHallo\n Test: " + text + " != Hallo");
    }

    private void ItShouldSayHello()
    {
        localizedStrings = new [] { new LocalizedString() { language = SystemLanguage.English, text = "Hello" }, new LocalizedString() { language = SystemLanguage.German, text = "Hallo" }, new LocalizedString() { language = SystemLanguage.Chinese, text = "你好" } };
        var text = LocalizedTextForLanguage(SystemLanguage.English).text;
        if (text != "Hello") Debug.LogError("Test Failed: ItShouldSayHello\n Test: " + text + " != Hello");
    }

    private void ItShouldSayNiHao()
    {
        localizedStrings = new [] { new LocalizedString() { language = SystemLanguage.English, text = "Hello" }, new LocalizedString() { language = SystemLanguage.German, text = "Hallo" }, new LocalizedString() { language = SystemLanguage.Chinese, text = "你好" } };
        var text = LocalizedTextForLanguage(SystemLanguage.Chinese).text;
        if (text != "你好") Debug.LogError("Test Failed: ItShouldSay你好\n Test: " + text + " != 你好");
    }

    private void ItShouldSayNothing()
    {
        localizedStrings = new [] { new LocalizedString() { language = SystemLanguage.English, text = "Hello" }, new LocalizedString() { language = SystemLanguage.German, text = "Hallo" }, new LocalizedString() { language = SystemLanguage.Chinese, text = "你好" } };
        // Afrikaans has no entry, so lookup falls back to Default and yields an empty string.
        var text = LocalizedTextForLanguage(SystemLanguage.Afrikaans).text;
        if (text != string.Empty) Debug.LogError("Test Failed: ItShouldSayNothing\n Test: " + text + " != " + string.Empty);
    }

    [System.Serializable]
    public struct LocalizedString
    {
        public SystemLanguage language;
        public string text;
        public float characterSize;

        /// <summary>
        /// Built fresh on each get, so every caller receives its own default value.
        /// </summary>
        public static LocalizedString Default
        {
            get
            {
                return new LocalizedString() { language = SystemLanguage.English, text = string.Empty, characterSize = 12.0f };
            }
        }
    }
}
