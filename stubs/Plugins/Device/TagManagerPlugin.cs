// Stand-in for the remote-config Java plug-in com.telrenex.gtm.GTMPlugin: the container published to the device
// (RemoteConfig.json in the data folder) when there is one, else the default container read from RemoteConfig/<name>.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Device
{
    public static class TagManagerPlugin
    {
        public const string ClassName = "com.telrenex.gtm.GTMPlugin";

        private static Dictionary<string, string> container = new Dictionary<string, string>();
        private static Dictionary<string, string> dataLayer = new Dictionary<string, string>();
        private static bool isDefault = true;
        // Milliseconds since 1970 of the last read of the published container; 0 before one.
        private static long lastRefreshTime;

        // src/RemoteConfig/*.json, copied beside the program.
        private static string ContainerPath(string binaryContainerName)
        {
            return Path.Combine(AppContext.BaseDirectory, "RemoteConfig", binaryContainerName + ".json");
        }

        internal static object Handle(string member, object[] args)
        {
            switch (member)
            {
                case "<init>":
                    container = new Dictionary<string, string>();
                    dataLayer = new Dictionary<string, string>();
                    isDefault = true;
                    lastRefreshTime = 0L;
                    return null;
                case "Initialize": return Initialize((string)args[1]);
                case "GetString": return Get((string)args[0]);
                case "GetBool": return bool.TryParse(Get((string)args[0]), out bool b) && b;
                case "GetLong": return GetLong(Get((string)args[0]));
                case "GetDouble":
                    return double.TryParse(Get((string)args[0]), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0d;
                case "PushValueToDataLayer":
                    dataLayer[(string)args[0]] = (string)args[1];
                    return null;
                case "GetValueFromDataLayer":
                    return dataLayer.TryGetValue((string)args[0], out string value) ? value : "";
                case "Refresh":
                    Refresh();
                    return null;
                case "GetLastRefreshTime": return lastRefreshTime;
                case "IsDefault": return isDefault;
                default: return null;
            }
        }

        /// <summary>The published container, or the default one when none was published.</summary>
        private static bool Initialize(string binaryContainerName)
        {
            if (Refresh())
                return true;
            string path = ContainerPath(binaryContainerName);
            container = new Dictionary<string, string>();
            isDefault = true;
            if (!File.Exists(path))
            {
                Debug.LogWarning("GTMPlugin: no default container at " + path);
                return false;
            }
            container = Read(path);
            return true;
        }

        /// <summary>Reads the published container, when there is one, in place of the container in use.</summary>
        private static bool Refresh()
        {
            string path = string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, "RemoteConfig.json");
            if (path == null || !File.Exists(path))
                return false;
            container = Read(path);
            isDefault = false;
            lastRefreshTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return true;
        }

        /// <summary>A flat JSON object of key to value; numbers and booleans are kept as their text.</summary>
        private static Dictionary<string, string> Read(string path)
        {
            var values = new Dictionary<string, string>();
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    values[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
            return values;
        }

        /// <summary>A missing key reads as "", so as 0 and false too.</summary>
        private static string Get(string key)
        {
            return container.TryGetValue(key, out string value) ? value : "";
        }

        private static long GetLong(string text)
        {
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (long)d : 0L;
        }
    }
}
