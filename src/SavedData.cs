using UnityEngine;

/// <summary>
/// A saved string kept under a key in PlayerPrefs, as it is.
/// </summary>
public class SavedData
{
    public string decryptedData;

    /// <summary>
    /// Null when nothing is saved under the key.
    /// </summary>
    public static SavedData Load(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return null;
        }
        SavedData savedData = new SavedData();
        savedData.decryptedData = PlayerPrefs.GetString(key);
        return savedData;
    }

    public static void Save(string data, string key)
    {
        PlayerPrefs.SetString(key, data);
        PlayerPrefs.Save();
    }
}
