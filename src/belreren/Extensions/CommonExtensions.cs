/*
 * Extension helpers that build a timestamped capture path in a folder they create, and run an
 * action on each item of a sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace belreren.Extensions
{
    public static class CommonExtensions
    {
        public static string GetCaptureFilePath(this string folder, string prefix, string extension)
        {
            Directory.CreateDirectory(folder);
            // Prefix rec_ at 14:05:09 gives folder/rec_<date>_140509 with the extension; two calls
            // in the same second give the same path.
            return Path.ChangeExtension(Path.Combine(folder, prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss")), extension);
        }

        public static void ForEachEnumerable<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
