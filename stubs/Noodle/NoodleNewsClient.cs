// Stands in for the Noodle SDK's cross-promotion client (NoodleNewsClient): calls are logged.
using UnityEngine;

public static class NoodleNewsClient
{
    public static void ShowMoreGames()
    {
        Debug.Log("[NoodleNews] show more games");
    }

    public static void StartSession(string store, bool limitTracking)
    {
        Debug.Log("[NoodleNews] start session " + store + ", limit tracking " + limitTracking);
    }
}
