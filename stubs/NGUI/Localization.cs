// Stand-in for NGUI's Localization (third-party Unity UI package, not available here):
// loads the "key = value" lines of the chosen language's TextAsset; the choice is kept
// in PlayerPrefs ("Language") so a new scene starts in the language last chosen.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
    public static Localization instance;

    public TextAsset[] languages;

    private string language;
    private Dictionary<string, string> texts = new Dictionary<string, string>();

    public string currentLanguage
    {
        get
        {
            SelectStartLanguage();
            return language;
        }
        set
        {
            TextAsset asset = FindLanguage(value);
            if (asset == null)
            {
                Debug.LogWarning("Localization: no language named '" + value + "'");
                return;
            }
            Load(asset);
            PlayerPrefs.SetString("Language", language);
            PlayerPrefs.Save();
        }
    }

    public string Get(string key)
    {
        SelectStartLanguage();
        string value;
        return texts.TryGetValue(key, out value) ? value : key;
    }

    void Awake()
    {
        instance = this;
        SelectStartLanguage();
    }

    // The language saved in PlayerPrefs if this component has it, else the first one.
    private void SelectStartLanguage()
    {
        if (language != null || languages == null || languages.Length == 0)
        {
            return;
        }
        TextAsset asset = FindLanguage(PlayerPrefs.GetString("Language", ""));
        Load(asset != null ? asset : languages[0]);
    }

    private TextAsset FindLanguage(string name)
    {
        if (languages == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (TextAsset asset in languages)
        {
            if (asset != null && asset.name == name)
            {
                return asset;
            }
        }
        return null;
    }

    private void Load(TextAsset asset)
    {
        texts.Clear();
        string[] lines = (asset.text ?? "").Split('\n');
        foreach (string line in lines)
        {
            int eq = line.IndexOf('=');
            if (eq <= 0)
            {
                continue;
            }
            string key = line.Substring(0, eq).Trim();
            if (key.Length > 0)
            {
                texts[key] = line.Substring(eq + 1).Trim();
            }
        }
        language = asset.name;
    }
}
