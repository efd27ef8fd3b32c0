// DESCRIPTION - Static Class for Extension Methods for string class
using System;

namespace Calranex.Utility
{
    public static class BaseClassExtensions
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
    }
}
