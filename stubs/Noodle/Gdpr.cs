// Stands in for the Noodle SDK's consent parts (Noodle.Gdpr, Noodle.Gdpr.UI): consent applies, and
// the popup answers at once with the stored choice.
using System;
using UnityEngine;

namespace Noodle.Gdpr
{
    public static class Gdpr
    {
        public static bool IsGdprApplicable
        {
            get { return true; }
        }
    }
}

namespace Noodle.Gdpr.UI
{
    public static class GdprConsentPopupWindow
    {
        /// <summary>The player's stored choice; false unless a test sets it.</summary>
        public static bool trackingAllowed;

        public static void Show(Action<bool> onClosed)
        {
            Debug.Log("[Gdpr] consent popup: tracking allowed " + trackingAllowed);
            onClosed(trackingAllowed);
        }
    }
}
