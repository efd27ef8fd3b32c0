namespace Calranex.Utility
{
    /// <summary>
    /// The settings database the library's programs may keep open. This program keeps its settings
    /// in the application settings and opens no such database, so closing it has nothing to do.
    /// </summary>
    public static class SettingsAccessDatabaseFunctions
    {
        public static void CloseDatabase()
        {
        }
    }
}
