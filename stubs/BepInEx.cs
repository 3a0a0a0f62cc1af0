// Stand-in for the BepInEx plugin loader (BepInEx.dll), which can't be had here: the plugin attribute and the
// plugin base class with its logger. Loading a plugin is the host's part: AddComponent of the plugin class.
using System;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID, Name, Version;
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }
        protected BaseUnityPlugin()
        {
            Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>()?.Name ?? GetType().Name);
        }
    }
}

namespace BepInEx.Logging
{
    //prints each line tagged with its level and the plugin's name
    public class ManualLogSource
    {
        public string SourceName { get; }
        public ManualLogSource(string sourceName) { SourceName = sourceName; }
        public void LogInfo(object data) { Console.WriteLine("[Info   :" + SourceName + "] " + data); }
        public void LogWarning(object data) { Console.WriteLine("[Warning:" + SourceName + "] " + data); }
    }
}
