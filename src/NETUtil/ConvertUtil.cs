using System;

namespace NETUtil
{
    public static class ConvertUtil
    {
        /// <summary>
        /// Whether substring stands in text; with ignoreCase false the comparison is exact.
        /// </summary>
        public static bool FindSubString(string text, string substring, bool ignoreCase)
        {
            return text.IndexOf(substring, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
        }
    }
}
