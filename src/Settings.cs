/*
 * Keeps the player's settings in public fields and stores them in PlayerPrefs, one key per
 * setting. The instance property creates the object and loads the stored values on first access,
 * falling back on the same defaults that Reset sets. Changes to the fields stay in memory until
 * Save writes all of them at once.
 */
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs; the instance loads them on first use.
/// </summary>
public class Settings
{
    private const string _keyMusicOn = "Settings_MusicOn";
    private const string _keySoundFxOn = "Settings_SoundFxOn";
    private const string _keyVibrationOn = "Settings_VibrationOn";
    private const string _keySplatterColor = "Settings_SplatterColor";
    private const string _keyQualityLevel = "Settings_QualityLevel";
    private const string _keyLanguage = "Settings_Language";

    private static Settings _instance;

    public bool musicOn;
    public bool soundFxOn;
    public bool vibrationOn;
    public int splatterColor;
    public QualityLevel qualityLevel;
    public string language;

    /// <summary>
    /// Sets the defaults in memory only; PlayerPrefs keeps the old values until the next Save.
    /// </summary>
    public void Reset()
    {
        this.musicOn = true;
        this.soundFxOn = true;
        this.vibrationOn = true;
        this.splatterColor = 0;
        this.qualityLevel = QualityLevel.High;
        this.language = string.Empty;
    }

    private void Load()
    {
        // Booleans are stored as 1 or 0, so any stored value other than 1 reads as off.
        this.musicOn = PlayerPrefs.GetInt(_keyMusicOn, 1) == 1;
        this.soundFxOn = PlayerPrefs.GetInt(_keySoundFxOn, 1) == 1;
        this.vibrationOn = PlayerPrefs.GetInt(_keyVibrationOn, 1) == 1;
        this.splatterColor = PlayerPrefs.GetInt(_keySplatterColor, 0);
        // Stored as the enum's integer value, so reordering QualityLevel's members changes what
        // saved values mean.
        this.qualityLevel = (QualityLevel)PlayerPrefs.GetInt(_keyQualityLevel, (int)QualityLevel.High);
        this.language = PlayerPrefs.GetString(_keyLanguage, string.Empty);
    }

    public void Save()
    {
        PlayerPrefs.SetInt(_keyMusicOn, this.musicOn ? 1 : 0);
        PlayerPrefs.SetInt(_keySoundFxOn, this.soundFxOn ? 1 : 0);
        PlayerPrefs.SetInt(_keyVibrationOn, this.vibrationOn ? 1 : 0);
        PlayerPrefs.SetInt(_keySplatterColor, this.splatterColor);
        PlayerPrefs.SetInt(_keyQualityLevel, (int)this.qualityLevel);
        PlayerPrefs.SetString(_keyLanguage, this.language);
        // Writes the preferences to disk now rather than only when the application quits.
        PlayerPrefs.Save();
    }

    public static Settings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Settings();
                _instance.Load();
            }
            return _instance;
        }
    }
}
