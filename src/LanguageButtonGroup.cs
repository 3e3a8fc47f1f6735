/*
 * Keeps one child tkToggleButton pressed, each standing for a language named by the part of its
 * object name before the first '.'. Start marks the button matching Localization.DefaultLanguage,
 * then subscribes every button: turning one on makes its language the default and turns the others
 * off, while turning one off is refused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageButtonGroup : MonoBehaviour
{
        private void Start()
        {
            tkToggleButton[] buttons = GetComponentsInChildren<tkToggleButton>();
            SetDefaultLanguageActive(buttons);
            foreach (var button in buttons)
            {
                button.ToggleButtonChangedValue += (sender, value) =>
                {
                    // A button can't be switched off by clicking it; only pressing another
                    // language releases it.
                    if (!value)
                    {
                        sender.State = true;
                        return;
                    }
                    // For a button named "German.button", languageName is "German"; a name without
                    // '.' makes IndexOf return -1 and Remove throw.
                    string languageName = sender.name.Remove(sender.name.IndexOf('.'));
                    foreach (SystemLanguage language in Localization.SupportedLanguages)
                    {
                        if (string.Equals(language.ToString(), languageName, StringComparison.OrdinalIgnoreCase))
                        {
                            Localization.DefaultLanguage = language;
                            // When the chosen language equals the device language as returned by
                            // LanguageWithMergedChineseVariants, the two stored override keys are
                            // deleted.
                            if (Localization.DefaultLanguage == Application.systemLanguage.LanguageWithMergedChineseVariants())
                            {
                                PlayerPrefs.DeleteKey ("OverrideSystemLanguageKey");
                                PlayerPrefs.DeleteKey ("OverridenLanguageIndexKey");
                            }
                            break;
                        }
                    }
                    foreach (var otherButton in buttons)
                    {
                        if (otherButton != sender)
                        {
                            otherButton.SetState(false, true);
                        }
                    }
                };
            }
        }

        private void SetDefaultLanguageActive(tkToggleButton[] buttons)
        {
            foreach (var button in buttons)
            {
                string languageName = button.name.Remove(button.name.IndexOf('.'));
                // Matching ignores case, so "english.x" selects English; buttons that match
                // nothing start off.
                if (string.Equals(languageName, Localization.DefaultLanguage.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    button.State = true;
                }
                else
                {
                    button.State = false;
                }
            }
        }
}
