/*
 * Names the greeting kinds as static strings and tests whether a given string is one of them.
 */
using System;

namespace Calranex.Utility
{
    public static class UnityGreetingType
    {
        #region Fields
        /// <summary>
        /// These fields are not readonly, so reassigning one changes what IsValidGreeting accepts.
        /// </summary>
        public static string Standard = "Standard";
        public static string OffHours = "Off Hours";
        public static string Alternate = "Alternate";
        public static string Busy = "Busy";
        public static string Holiday = "Holiday";
        public static string Internal = "Internal";
        public static string Error = "Error";
        #endregion

        #region Methods
        public static bool IsValidGreeting(string pGreeting)
        {
            // The comparison is invariant and ignores case, and it also accepts "OffHours" without
            // a space, so "offhours" passes while "Off-Hours" fails. Because | does not
            // short-circuit, all eight comparisons run, and a null argument throws.
            return pGreeting.Equals(Standard, StringComparison.InvariantCultureIgnoreCase) | pGreeting.Equals(OffHours, StringComparison.InvariantCultureIgnoreCase) | pGreeting.Equals("OffHours", StringComparison.InvariantCultureIgnoreCase) | pGreeting.Equals(Alternate, StringComparison.InvariantCultureIgnoreCase) | pGreeting.Equals(Busy, StringComparison.InvariantCultureIgnoreCase) | pGreeting.Equals(Holiday, StringComparison.InvariantCultureIgnoreCase) | pGreeting.Equals(Internal, StringComparison.InvariantCultureIgnoreCase) | pGreeting.Equals(Error, StringComparison.InvariantCultureIgnoreCase);
        }
        #endregion
    }
}
