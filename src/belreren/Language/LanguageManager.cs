/*
 * Looks up display text for a few fixed keys and falls back to the key itself, so
 * GetLanguageValue("Paused") returns "Paused"; a null key throws.
 */
using System.Collections.Generic;

namespace belreren.Language
{
    public static class LanguageManager
    {
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            { "PlaybackFinished", "Playback finished" },
            { "RepeatOne", "Repeat one" },
            { "RepeatAll", "Repeat all" },
            { "Playing", "Playing" }
        };

        public static string GetLanguageValue(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : key;
        }
    }
}
