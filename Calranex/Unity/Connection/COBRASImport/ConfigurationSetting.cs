namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// One configuration setting chosen for restore: its full name and the value to set.
    /// </summary>
    public class ConfigurationSetting
    {
        public string FullName { get; set; }
        public string Value { get; set; }
    }
}
