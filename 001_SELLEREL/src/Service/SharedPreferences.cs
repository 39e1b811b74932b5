/*
 * Persists the auth token through Xamarin.Essentials Preferences; a token that was never set reads
 * back as an empty string.
 */
using System;
using Xamarin.Essentials;

namespace SELLEREL.Service
{
    public class SharedPreferences
    {

        public static string AuthToken
        {
            get { return Preferences.Get("AuthToken", String.Empty); }
            set { Preferences.Set("AuthToken", value); }
        }
    }
}
