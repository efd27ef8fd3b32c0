using Calranex.Unity.Connection;
using System;

namespace Calranex.Unity.Connection
{
    /// <summary>
    /// Store database fetch results
    /// </summary>
    public struct DbFetchResult
    {
        /// <summary>
        /// True = Successful Query
        /// </summary>

        public bool Successful { get; set; }
        /// <summary>
        /// User non-existence or violation of SQL DB constraint
        ///</summary>
        public string ErrorDetails { get; set; }
        /// <summary>
        /// SQL string 
        /// </summary>
        public string SqlQuery { get; set; }

        /// <summary>
        ///  the number of rows affected by a sql statement
        /// </summary>
        public int RowsAffected { get; set; }


        /// <summary>
        /// Diagnositcs support
        /// </summary>
        public override String ToString()
        {

            // Successful and RowsAffected are left out of this summary, so only the query text and
            // error show. A null SqlQuery or ErrorDetails prints as empty text, and the "\n"
            // splits the output across two lines.
            return string.Format("Query={0} \n Error={1}", SqlQuery, ErrorDetails);
        }
    }
}
