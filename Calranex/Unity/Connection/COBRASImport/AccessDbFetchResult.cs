namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// The outcome of a query on an Access (backup) database made through AccessDatabaseHelper.
    /// </summary>
    public struct AccessDbFetchResult
    {
        public bool Successful { get; set; }
        public string ErrorDetails { get; set; }
        public string SQLQuery { get; set; }

        public override string ToString()
        {
            return string.Format("Query={0} \n Error={1}", SQLQuery, ErrorDetails);
        }
    }
}
