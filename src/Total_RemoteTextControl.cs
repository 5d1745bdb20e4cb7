/*
 * Shows a per-language text, stored in PlayerPrefs under "Total/" plus RemoteVariableName, on an
 * attached TextMeshPro or TextMeshProUGUI for the current language.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class Total_RemoteTextControl : MonoBehaviour
{
    public string RemoteVariableName;
    Dictionary<string, string> textsByLanguage = new Dictionary<string, string> ();
    string currentLanguageText;

    void Start()
    {
        try
        {
            string textToParse = PlayerPrefs.GetString("Total/" + RemoteVariableName);
            Debug.Log(textToParse);
            // Splitting on brackets puts codes and texts in alternating slots:
            // "(en)[Hi](de)[Hallo]" gives "(en)", "Hi", "(de)", "Hallo" and "". Pairs therefore
            // start at even indexes, and the trailing piece is ignored.
            string[] results = textToParse.Split(new[] { '[', ']' });
            for (int i = 0; i < results.Length - 1; i += 2) {
                // A repeated language code makes Add throw, and the empty catch then leaves the
                // text untouched.
                textsByLanguage.Add(results[i].Trim(new[] { '(', ')' }), results[i + 1]);
            }
            if (textsByLanguage.TryGetValue (LocalizationManager.CurrentLanguageCode, out currentLanguageText))
            {
                if (GetComponent<TMPro.TextMeshPro>())
                    GetComponent<TMPro.TextMeshPro>().text = getDictionaryValue(LocalizationManager.CurrentLanguageCode, textsByLanguage);
                if (GetComponent<TMPro.TextMeshProUGUI>())                
                    GetComponent<TMPro.TextMeshProUGUI>().text = getDictionaryValue(LocalizationManager.CurrentLanguageCode, textsByLanguage);
            }
        }
        catch{}
    }

    private string getDictionaryValue (string key, Dictionary<string, string> localDictionary)
    {
        string value = "";
        localDictionary.TryGetValue(key,out value);
        return value;
    }
}
