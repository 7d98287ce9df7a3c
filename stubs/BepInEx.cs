// Stand-in for the BepInEx mod loader: the plugin attribute, the plugin base with its log, and the loader's part.
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin(string GUID, string Name, string Version) : Attribute
    {
        public string Name { get; } = Name;
    }

    public abstract class BaseUnityPlugin
    {
        protected BaseUnityPlugin() => Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
        public ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static List<BaseUnityPlugin> LoadPlugins(Assembly assembly) => assembly.GetTypes()
            .Where(type => type.GetCustomAttribute<BepInPlugin>() != null)
            .Select(type =>
            {
                var plugin = (BaseUnityPlugin)Activator.CreateInstance(type, true);
                // Only OnEnable is called here; under BepInEx the plugin is a Unity component, so
                // Unity would also call Awake and Start.
                type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
                return plugin;
            }).ToList();
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource(string sourceName)
    {
        public void LogInfo(object data) => Console.WriteLine($"[Info   :{sourceName}] {data}");
        public void LogError(object data) => Console.WriteLine($"[Error  :{sourceName}] {data}");
    }
}
