/*
 * Wraps a native Steam apps interface address and turns the game language name that Steam reports
 * into a two-letter code through a fixed table. The address is only stored and passed to the
 * Intermediary call. The lookup runs on each read of the property, and nothing is cached.
 */
using System;
using System.Collections.Generic;

namespace SteamApiNet
{
    public sealed class SteamApps
    {
        // Steam's API language names and the language codes they stand for
        private static readonly Dictionary<string, string> languageCodes_ = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "english", "en" },
            { "german", "de" },
            { "french", "fr" },
            { "italian", "it" },
            { "spanish", "es" },
            { "latam", "es" },
            { "russian", "ru" },
            { "ukrainian", "uk" },
            { "polish", "pl" },
            { "czech", "cs" },
            { "hungarian", "hu" },
            { "romanian", "ro" },
            { "bulgarian", "bg" },
            { "greek", "el" },
            { "turkish", "tr" },
            { "portuguese", "pt" },
            { "brazilian", "pt" },
            { "dutch", "nl" },
            { "danish", "da" },
            { "finnish", "fi" },
            { "norwegian", "no" },
            { "swedish", "sv" },
            { "japanese", "ja" },
            { "koreana", "ko" },
            { "schinese", "zh" },
            { "tchinese", "zh" },
            { "thai", "th" },
            { "vietnamese", "vi" },
            { "arabic", "ar" },
        };

        private readonly IntPtr address_;

        internal SteamApps(IntPtr address)
        {
            address_ = address;
        }

        /// <summary>
        /// Gets the two-letter code of the language the user chose for the game in Steam, or null if Steam names none.
        /// </summary>
        public string CurrentGameLanguageCode
        {
            get
            {
                string language = Intermediary.SteamApps_GetCurrentGameLanguage(address_);
                // Null and empty names both return null, and this is the only way the property
                // yields null.
                if (string.IsNullOrEmpty(language))
                {
                    return null;
                }

                string code;
                // Lookups ignore case because the table uses OrdinalIgnoreCase, and several names
                // share a code: "Brazilian" gives "pt" like "portuguese", and "latam" gives "es".
                // A name missing from the table gives "en", not null.
                return languageCodes_.TryGetValue(language, out code) ? code : "en";
            }
        }
    }
}
