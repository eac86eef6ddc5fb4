// Stand-in for the localization package: each term is looked up in one small English table.
using System.Collections.Generic;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        static readonly Dictionary<string, string> english = new Dictionary<string, string>
        {
            { "POPUP/NO_INTERNET_CONNECTION", "No internet connection." },
            { "POPUP/IAP_STORE_CONNECTING", "Connecting to the store..." },
            { "POPUP/IAP_STORE_SUCCESS", "Thank you! Premium is unlocked." },
            { "POPUP/IAP_STORE_FAILED", "The purchase did not go through." },
            { "UI_QUIT/ARE_YOU_SURE", "Are you sure you want to quit?" },
            { "UI_MENU/ARE_YOU_SURE", "Go back to the main menu?" },
            { "UI_MENU/ARE_YOU_SURE_CHALLENGE", "Go back to the main menu? The challenge will start over." },
            { "UI_FACEBOOK/INFO", "Connect to Facebook to share your progress." },
            { "UI_HINTS/BUY_BOOK", "Buy the hint book?" },
        };

        /// <summary>
        /// Only English is looked up here, whatever language is set, while the localization package
        /// gives the term's text in its current language; an unlisted term comes back as its own
        /// key.
        /// </summary>
        public static string Get(string term)
        {
            string translation;
            return english.TryGetValue(term, out translation) ? translation : term;
        }

        public static class POPUP
        {
            public static string NO_INTERNET_CONNECTION { get { return Get("POPUP/NO_INTERNET_CONNECTION"); } }
            public static string IAP_STORE_CONNECTING { get { return Get("POPUP/IAP_STORE_CONNECTING"); } }
            public static string IAP_STORE_SUCCESS { get { return Get("POPUP/IAP_STORE_SUCCESS"); } }
            public static string IAP_STORE_FAILED { get { return Get("POPUP/IAP_STORE_FAILED"); } }
        }

        public static class UI_QUIT
        {
            public static string ARE_YOU_SURE { get { return Get("UI_QUIT/ARE_YOU_SURE"); } }
        }

        public static class UI_MENU
        {
            public static string ARE_YOU_SURE { get { return Get("UI_MENU/ARE_YOU_SURE"); } }
            public static string ARE_YOU_SURE_CHALLENGE { get { return Get("UI_MENU/ARE_YOU_SURE_CHALLENGE"); } }
        }

        public static class UI_FACEBOOK
        {
            public static string INFO { get { return Get("UI_FACEBOOK/INFO"); } }
        }

        public static class UI_HINTS
        {
            public static string BUY_BOOK { get { return Get("UI_HINTS/BUY_BOOK"); } }
        }
    }
}
