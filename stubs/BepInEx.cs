// Stand-in for BepInEx, the plug-in loader that hosts the plug-in inside the game: the plug-in
// attribute and base class, its log source, its config file in BepInEx's layout, and a
// chainloader that loads a plug-in type the way BepInEx does.
using BepInEx.Configuration;
using BepInEx.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin(string GUID, string Name, string Version) : Attribute
    {
        public string GUID { get; } = GUID;
        public string Name { get; } = Name;
        public string Version { get; } = Version;
    }

    public static class Paths
    {
        /// <summary>BepInEx's config folder, under the working directory unless the host moves it.</summary>
        public static string ConfigPath { get; set; } = Path.Combine("BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin metadata = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(metadata.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, metadata.GUID + ".cfg"));
        }

        public ManualLogSource Logger { get; }
        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging
{
    public enum LogLevel { None = 0, Fatal = 1, Error = 2, Warning = 4, Message = 8, Info = 16, Debug = 32 }

    public class LogEventArgs(object data, LogLevel level, object source) : EventArgs
    {
        public object Data { get; } = data;
        public LogLevel Level { get; } = level;
        public object Source { get; } = source;
    }

    public class ManualLogSource(string sourceName)
    {
        public string SourceName { get; } = sourceName;

        public event EventHandler<LogEventArgs> LogEvent;

        public void Log(LogLevel level, object data)
        {
            // Writes each message to the console itself, whereas in BepInEx a log source only
            // raises LogEvent and listeners such as the console and disk log do the writing.
            Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
            LogEvent?.Invoke(this, new LogEventArgs(data, level, this));
        }

        public void LogError(object data) => Log(LogLevel.Error, data);

        public void LogWarning(object data) => Log(LogLevel.Warning, data);
    }
}

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase(ConfigFile configFile, string section, string key, string description)
    {
        public ConfigFile ConfigFile { get; } = configFile;
        public string Section { get; } = section;
        public string Key { get; } = key;
        public string Description { get; } = description;

        public abstract object BoxedValue { get; }
    }

    public class ConfigEntry<T>(ConfigFile configFile, string section, string key, string description, T initialValue)
        : ConfigEntryBase(configFile, section, key, description)
    {
        private T value = initialValue;

        /// <summary>Raised after Value changes to something else.</summary>
        public event EventHandler SettingChanged;

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                ConfigFile.Save();
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override object BoxedValue => value;
    }

    /// <summary>One plug-in's settings file: "[Section]", then each entry's description as a
    /// "##" comment above its "Key = value" line.</summary>
    public class ConfigFile(string configFilePath)
    {
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();
        private Dictionary<(string section, string key), string> savedValues;

        public string ConfigFilePath { get; } = configFilePath;

        /// <summary>Gives the value saved in the file, else the default, and writes the file.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            savedValues ??= ReadSaved();
            // Binding the same section and key again makes a second entry here, whereas BepInEx
            // hands back the entry already bound.
            T value = !savedValues.TryGetValue((section, key), out string saved) ? defaultValue : (T)Convert.ChangeType(saved, typeof(T), CultureInfo.InvariantCulture);
            ConfigEntry<T> entry = new ConfigEntry<T>(this, section, key, description, value);
            entries.Add(entry);
            Save();
            return entry;
        }

        /// <summary>
        /// Writes only the bound entries, each with just its description, whereas BepInEx also
        /// writes each setting's type and default value and keeps lines for keys nothing has bound.
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)));
            using StreamWriter writer = new StreamWriter(ConfigFilePath);
            foreach (IGrouping<string, ConfigEntryBase> section in entries.GroupBy(entry => entry.Section))
            {
                writer.WriteLine($"[{section.Key}]");
                foreach (ConfigEntryBase entry in section)
                {
                    string value = Convert.ToString(entry.BoxedValue, CultureInfo.InvariantCulture);
                    writer.WriteLine();
                    writer.WriteLine($"## {entry.Description}");
                    writer.WriteLine($"{entry.Key} = {(entry.BoxedValue is bool ? value.ToLowerInvariant() : value)}");
                }
                writer.WriteLine();
            }
        }

        /// <summary>The file's values as they were before this run first bound an entry.</summary>
        private Dictionary<(string section, string key), string> ReadSaved()
        {
            Dictionary<(string, string), string> values = new Dictionary<(string, string), string>();
            string section = null;
            foreach (string line in File.Exists(ConfigFilePath) ? File.ReadAllLines(ConfigFilePath).Select(line => line.Trim()) : Enumerable.Empty<string>())
            {
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (line.Contains("=") && !line.StartsWith("#")) values[(section, line.Split('=')[0].Trim())] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return values;
        }
    }
}

namespace BepInEx.Bootstrap
{
    public class PluginInfo(BepInPlugin metadata)
    {
        public BepInPlugin Metadata { get; } = metadata;
        public BaseUnityPlugin Instance { get; internal set; }
    }

    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
        public static GameObject ManagerObject { get; private set; }

        /// <summary>Loads a plug-in type as BepInEx does: records it under its GUID, adds it to the
        /// manager object (Awake), then runs its Start.</summary>
        public static BaseUnityPlugin LoadPlugin(Type pluginType)
        {
            ManagerObject ??= new GameObject("BepInEx_Manager");
            PluginInfo pluginInfo = new PluginInfo(pluginType.GetCustomAttribute<BepInPlugin>());
            PluginInfos[pluginInfo.Metadata.GUID] = pluginInfo;
            pluginInfo.Instance = (BaseUnityPlugin)ManagerObject.AddComponent(pluginType);
            // Runs Start at once, whereas Unity runs it just before the component's first Update.
            pluginInfo.Instance.SendMessage("Start");
            return pluginInfo.Instance;
        }
    }
}
