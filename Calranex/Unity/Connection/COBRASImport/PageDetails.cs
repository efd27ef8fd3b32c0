/*
 * Holds a wizard page's title, optional alternate title, number and description for navigation and
 * status display. The constructor sets all four values, and the private setters keep them fixed
 * afterwards.
 */
namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Details of a wizard page used for navigation and status display
    /// </summary>
    public class PageDetails
    {
        /// <summary>
        /// When pAlternatePageTitle is omitted, AlternatePageTitle is the empty string rather than
        /// null.
        /// </summary>
        public PageDetails(string pPageTitle, int pPageNumber, string pPageDescription, string pAlternatePageTitle = "")
        {
            PageTitle = pPageTitle;
            AlternatePageTitle = pAlternatePageTitle;
            PageNumber = pPageNumber;
            PageDescription = pPageDescription;
        }

        public string PageTitle { get; private set; }
        public string AlternatePageTitle { get; private set; }
        public int PageNumber { get; private set; }
        public string PageDescription { get; private set; }
    }
}
