// Stands in for AudioController of ClockStone's Audio Toolkit. There is no sound device: what is
// played, paused or muted is logged and kept as state that tests can read.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    public static bool musicEnabled = true;
    public static string currentMusic;
    public static bool musicPaused;
    public static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    /// <summary>Names of the sounds and music played, in order.</summary>
    public static readonly List<string> played = new List<string>();

    public static void EnableMusic(bool enabled)
    {
        musicEnabled = enabled;
        Debug.Log("[Audio] Music " + (enabled ? "on" : "off"));
    }

    public static void Play(string name)
    {
        Play(name, 1f, 0f);
    }

    public static void Play(string name, float volume, float delay)
    {
        played.Add(name);
        Debug.Log("[Audio] Play " + name);
    }

    public static void PlayMusic(string name)
    {
        currentMusic = name;
        musicPaused = false;
        played.Add(name);
        Debug.Log("[Audio] PlayMusic " + name + (musicEnabled ? "" : " (music off)"));
    }

    public static void PauseMusic()
    {
        musicPaused = true;
        Debug.Log("[Audio] PauseMusic");
    }

    public static void SetCategoryVolume(string category, float volume)
    {
        categoryVolumes[category] = volume;
        Debug.Log("[Audio] Volume " + category + " " + volume);
    }

    public static float GetCategoryVolume(string category)
    {
        float v;
        return categoryVolumes.TryGetValue(category, out v) ? v : 1f;
    }
}
