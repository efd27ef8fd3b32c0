namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// The version of the server a backup was taken from (the backup's VersionInfo table).
    /// </summary>
    public class UnityVersionDetails
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Rev { get; set; }
        public int Build { get; set; }

        /// <summary>True for a Connection server, false for an older Unity server</summary>
        public bool IsConnection { get; set; }

        /// <summary>True for a Unity server that shared its box with the mail server</summary>
        public bool IsCoResident { get; set; }

        /// <summary>
        /// True when the backup is of at least this version. A Connection backup is newer than any
        /// Unity version, and a Unity backup is never at least a Connection version. The backup
        /// does not record an engineering special, so pEs is not compared.
        /// </summary>
        public bool IsVersionAtLeast(int pMajor, int pMinor, int pRev, int pBuild = 0, int pEs = 0, bool pIsConnectionVersion = true)
        {
            if (IsConnection != pIsConnectionVersion)
                return IsConnection;
            var mine = new[] { Major, Minor, Rev, Build };
            var wanted = new[] { pMajor, pMinor, pRev, pBuild };
            for (var i = 0; i < mine.Length; i++)
            {
                if (mine[i] != wanted[i])
                    return mine[i] > wanted[i];
            }
            return true;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}.{2}.{3}.{4}", IsConnection ? "Connection" : "Unity", Major, Minor, Rev, Build);
        }
    }
}
