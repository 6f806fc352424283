using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, read from Resources/Texts/&lt;language&gt;.txt: one KEY=text a line,
/// \n in a text is a line break, blank lines and lines starting with # are skipped. English is
/// loaded on creation; another language is loaded over it.
/// </summary>
public class TextManager
{
    private static TextManager _instance;

    private Dictionary<string, string> _texts = new Dictionary<string, string>();

    private TextManager()
    {
        this.LoadLanguage("English");
    }

    public static TextManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new TextManager();
        }
        return _instance;
    }

    public void LoadLanguage(string language)
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Texts/" + language);
        if (textAsset == null)
        {
            Debug.LogWarning("TextManager: no texts for language " + language);
            return;
        }

        foreach (string line in textAsset.text.Split('\n'))
        {
            string text = line.TrimEnd('\r');
            int separator = text.IndexOf('=');
            if (text.Length == 0 || text.StartsWith("#") || separator < 0)
            {
                continue;
            }
            this._texts[text.Substring(0, separator)] = text.Substring(separator + 1).Replace("\\n", "\n");
        }
    }

    /// <summary>
    /// A missing key is logged and returned as the text.
    /// </summary>
    public string GetText(string key)
    {
        string text;
        if (this._texts.TryGetValue(key, out text))
        {
            return text;
        }
        Debug.LogWarning("TextManager: no text for " + key);
        return key;
    }
}
