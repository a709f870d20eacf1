using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameClient
{
    /// <summary>Texts by key, from Localization.txt in the program's folder (one KEY=text a line).</summary>
    public static class LocalizedUtil
    {
        private static Dictionary<string, string> texts;

        public static string ToLocalized(string key)
        {
            texts = texts ?? File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.txt"))
                .Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
            return texts[key];
        }
    }
}
