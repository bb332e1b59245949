// Stand-in for Unity's small services: Time, Debug, Application, PlayerPrefs (in memory), JsonUtility (public fields),
// Random, SystemInfo (the device id comes from the UNITY_DEVICE_ID environment setting).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        private static double now;

        public static float deltaTime
        {
            get { return 1f / 60f; }
        }

        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }

        public static float time
        {
            get { return (float)now; }
            internal set { now = Math.Round(now * 60 + 1) / 60; }
        }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        public static void Log(object message)
        {
            if (unityLogger.logEnabled)
            {
                Engine.Print("log: " + message);
            }
        }
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static PlayerPrefs()
        {
            Engine.OnReset += values.Clear;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key)
        {
            object v;
            return values.TryGetValue(key, out v) ? (string)v : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }

    public static class JsonUtility
    {
        // Public fields only, as Unity's serializer writes them.
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        for (int i = info.Properties.Count - 1; i >= 0; i--)
                        {
                            if (info.Properties[i].AttributeProvider is PropertyInfo)
                            {
                                info.Properties.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        };

        public static string ToJson(object obj)
        {
            // As in Unity, only an object is written: a bare list or array gives an empty object.
            if (obj is System.Collections.IEnumerable)
            {
                return "{}";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? "device-0001"; }
        }
    }
}
