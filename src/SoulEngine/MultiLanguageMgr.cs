/*
 * Loads the Config/Language CSV once, on the first GetText call, into a table keyed by the first
 * column. Each lookup returns the Chinese or English cell according to the current UI culture; an
 * unknown id comes back as its number in text.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SoulEngine
{
    public enum LanguageType
    {
        Chinese,
        English,
    }

    /// <summary> Texts by id from Config/Language (id, Chinese, English). </summary>
    public static class MultiLanguageMgr
    {
        static Dictionary<int, string[]> _texts;

        public static LanguageType LType => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? LanguageType.Chinese : LanguageType.English;

        public static string GetText(int id)
        {
            if (_texts == null)
            {
                _texts = new Dictionary<int, string[]>();
                foreach (string line in Resources.Load<TextAsset>("Config/Language").text.Split('\n'))
                {
                    // The count of 3 keeps commas inside the English cell, so "7,a,b, c" gives "b,
                    // c"; lines with fewer than three cells, such as a blank last line, are
                    // skipped.
                    string[] cells = line.TrimEnd('\r').Split(',', 3);
                    if (cells.Length == 3)
                    {
                        _texts[int.Parse(cells[0])] = cells;
                    }
                }
            }
            return _texts.TryGetValue(id, out string[] row) ? row[LType == LanguageType.Chinese ? 1 : 2] : id.ToString();
        }
    }
}
