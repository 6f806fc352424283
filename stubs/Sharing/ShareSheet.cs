// Stands in for the platform's share sheet (the native "share" dialog). Nothing is sent: the text
// is logged and kept for tests, and the sheet closes by itself after `openSeconds` of game time.
using UnityEngine;

public static class ShareSheet
{
    public static float openSeconds = 0.5f;
    /// <summary>The last text shared, for tests to read.</summary>
    public static string lastSharedText;

    static float _closesAt;

    public static void Open(string text)
    {
        lastSharedText = text;
        _closesAt = Time.time + openSeconds;
        Debug.Log("[ShareSheet] share: " + text);
    }

    public static bool isOpen
    {
        get { return Time.time < _closesAt; }
    }
}
