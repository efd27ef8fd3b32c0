// DESCRIPTION - Static Class for Extension Methods for string class
using System;
using System.Globalization;
using System.Linq;

namespace Calranex.Utility
{
    public static class StringExtensions
    {
        public static string WrapWithQuotesIfContainsComman(this string pString)
        {
            // Null and empty both give "", never null.
            if (string.IsNullOrEmpty(pString))
                return "";
            return pString.Contains(",") ? "\"" + pString.Trim() + "\"" : pString.Trim();
        }


        public static string QuerySafe(this string pString)
        {
            if (string.IsNullOrEmpty(pString))
                return "";
            // Existing doubled quotes collapse first, so already-escaped input is not doubled
            // again: "O''Brien" and "O'Brien" both become "O''Brien".
            return pString.Trim().Replace("''", "'").Replace("'", "''");
        }

        /// <summary>The whole number in the text; empty or bad text gives 0.</summary>
        public static int ToInt(this string pString)
        {
            int value;
            return int.TryParse(pString?.Trim(), out value) ? value : 0;
        }

        /// <summary>The whole number in the text; empty or bad text gives 0.</summary>
        public static long ToLong(this string pString)
        {
            long value;
            return long.TryParse(pString?.Trim(), out value) ? value : 0;
        }

        /// <summary>"true" (any case) or a number other than 0 (the databases store -1 or 1) is true;
        /// empty or other text is false.</summary>
        public static bool ToBool(this string pString)
        {
            bool value;
            if (bool.TryParse(pString?.Trim(), out value))
                return value;
            return pString.ToLong() != 0;
        }

        /// <summary>An object id without the braces the older backups wrap it in.</summary>
        public static string RemoveBraces(this string pString)
        {
            return (pString ?? "").Replace("{", "").Replace("}", "");
        }

        /// <summary>The date in the text written in the given format; text that is no date comes back as it is.</summary>
        public static string ConvertToDateFormat(this string pString, string pFormat)
        {
            DateTime value;
            return DateTime.TryParse(pString, out value) ? value.ToString(pFormat, CultureInfo.CurrentCulture) : pString;
        }

        /// <summary>True when the text equals one of the given values, ignoring case.</summary>
        public static bool ContainedInList(this string pString, params string[] pList)
        {
            return pList.Any(item => string.Equals(item, pString, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class IntExtensions
    {
        public static bool ContainedInList(this int pValue, params int[] pList)
        {
            return pList.Contains(pValue);
        }
    }
}
