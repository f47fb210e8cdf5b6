// stand-in for BepInEx, the mod loader that hosts the plugin
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace BepInEx
{
    public class BepInPlugin(string guid, string name, string version) : Attribute { public string GUID = guid, Name = name; }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected Logging.ManualLogSource Logger;
        protected Configuration.ConfigFile Config;

        protected BaseUnityPlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new(info.Name);
            Config = new($"BepInEx/config/{info.GUID}.cfg");
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource(string name)
    {
        public void LogInfo(object data) => Console.WriteLine($"[Info:{name}] {data}");
        public void LogWarning(object data) => Console.WriteLine($"[Warning:{name}] {data}");
        public void LogError(object data) => Console.WriteLine($"[Error:{name}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile(string path)
    {
        private readonly string[] lines = File.Exists(path) ? File.ReadAllLines(path) : [];

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        // from a "Key = value" line, else the default
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description)
        {
            // This stub ignores the section, so a key matches in any section and the last matching
            // line wins; BepInEx reads values per section.
            var line = Array.FindLast(lines, l => l.Split('=')[0].Trim() == key);
            return new() { Value = line == null ? defaultValue : (T)Convert.ChangeType(line.Split('=')[1].Trim(), typeof(T), CultureInfo.InvariantCulture) };
        }
    }

    public class ConfigEntry<T> { public T Value; }

    /// <summary>
    /// This stub drops the range; in BepInEx, values outside it are clamped into it.
    /// </summary>
    public class ConfigDescription(string description, AcceptableValueBase acceptableValues = null);

    public abstract class AcceptableValueBase;

    public class AcceptableValueRange<T>(T min, T max) : AcceptableValueBase;
}
