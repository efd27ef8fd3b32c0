using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Calranex.Unity.Connection.COBRASImport.Properties
{
    /// <summary>
    /// The user settings are kept by SettingsFileProvider: Mono's own provider writes an empty
    /// user.config on Save, so the window position and the other settings would be lost.
    /// </summary>
    [SettingsProvider(typeof(SettingsFileProvider))]
    internal sealed partial class Settings
    {
    }

    /// <summary>
    /// Keeps user settings as name/value pairs in settings.xml in the user's local application
    /// data folder; a setting not in the file keeps the default the designer gives it.
    /// </summary>
    internal sealed class SettingsFileProvider : SettingsProvider
    {
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "COBRASImport", "settings.xml");

        public override string ApplicationName { get; set; } = "COBRASImport";

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(ApplicationName, config);
        }

        private static System.Collections.Generic.Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? XElement.Load(FilePath).Elements("setting").ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
                : new System.Collections.Generic.Dictionary<string, string>();
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var saved = Load();
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                var value = new SettingsPropertyValue(property);
                string text;
                if (saved.TryGetValue(property.Name, out text))
                {
                    value.SerializedValue = text;
                }
                value.IsDirty = false;
                values.Add(value);
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            // Only the settings changed in this run are written; the others keep what the file had.
            var saved = Load();
            foreach (var value in collection.Cast<SettingsPropertyValue>().Where(v => v.IsDirty))
            {
                saved[value.Name] = value.SerializedValue as string;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XElement("settings", saved.Select(s => new XElement("setting", new XAttribute("name", s.Key), s.Value))).Save(FilePath);
        }
    }
}
