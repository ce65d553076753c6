// Stand-in for the mod loader: BepInEx, BepInEx.Configuration and BepInEx.Logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    public class BepInPlugin(string guid, string name, string version) : Attribute
    {
        public string GUID = guid;
        public string Name = name;
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        public ConfigFile Config;
        protected ManualLogSource Logger;

        // Set up from the plug-in's own attribute; the game's folder is the current directory.
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile("BepInEx/config/" + info.GUID + ".cfg");
            Logger = new ManualLogSource(info.Name);
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        // "Section.Key" -> value
        private readonly Dictionary<string, string> valores = new Dictionary<string, string>();

        public ConfigFile(string caminho)
        {
            string secao = "";
            foreach (string linha in File.Exists(caminho) ? File.ReadAllLines(caminho) : [])
            {
                string[] partes = linha.Split('=', 2);
                if (linha.StartsWith("[")) secao = linha.Trim().Trim('[', ']');
                else if (partes.Length == 2 && !linha.StartsWith("#")) valores[secao + "." + partes[0].Trim()] = partes[1].Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            ConfigEntry<T> entrada = new ConfigEntry<T>();
            // The description is ignored and nothing is written to disk, unlike BepInEx, whose
            // Bind saves the file with its defaults; here, a missing file or key just yields
            // defaultValue.
            entrada.Value = valores.TryGetValue(section + "." + key, out string texto) ? (T)Convert.ChangeType(texto, typeof(T)) : defaultValue;
            return entrada;
        }
    }

    public class ConfigEntry<T>
    {
        public T Value;
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource(string sourceName)
    {
        public void LogInfo(object data)
        {
            Console.WriteLine("[Info   :" + sourceName + "] " + data);
        }
    }
}
