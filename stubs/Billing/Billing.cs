// Stands in for the platform's billing service (in-app purchases). Nothing is ever paid: a purchase
// answers unpaid unless a test's own call has set `paid`, and a restore finds nothing owned.
using System;
using UnityEngine;

public static class Billing
{
    /// <summary>What a purchase answers; only a test sets it.</summary>
    public static bool paid = false;
    /// <summary>The last product asked for, for tests to read.</summary>
    public static string lastProductId;

    public static void Purchase(string productId, Action<bool> done)
    {
        lastProductId = productId;
        Debug.Log("[Billing] purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
        done(paid);
    }

    public static void Restore(Action<string[]> done)
    {
        Debug.Log("[Billing] restore: nothing owned");
        done(new string[0]);
    }
}
