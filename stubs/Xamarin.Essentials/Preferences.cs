// Stand-in for Xamarin.Essentials' Preferences: the served package's netstandard build throws for
// every member. Values are kept in an XML file, so they last between runs as on a phone.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();

        // Where the values are kept; a host or test may point it elsewhere.
        public static string FilePath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
            Assembly.GetEntryAssembly()?.GetName().Name ?? "app", "preferences.xml");

        public static bool ContainsKey(string key) => Read(key) != null;

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;

        public static int Get(string key, int defaultValue) => int.TryParse(Read(key), out var value) ? value : defaultValue;

        public static void Set(string key, string value) => Write(key, value);

        public static void Set(string key, int value) => Write(key, value.ToString());

        static XElement Load() => File.Exists(FilePath) ? XElement.Load(FilePath) : new XElement("preferences");

        static string Read(string key)
        {
            lock (gate)
                return Load().Elements("value").FirstOrDefault(e => (string)e.Attribute("key") == key)?.Value;
        }

        // A null string removes the key.
        static void Write(string key, string value)
        {
            lock (gate)
            {
                var root = Load();
                root.Elements("value").Where(e => (string)e.Attribute("key") == key).Remove();
                if (value != null) root.Add(new XElement("value", new XAttribute("key", key), value));
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                root.Save(FilePath);
            }
        }
    }
}
