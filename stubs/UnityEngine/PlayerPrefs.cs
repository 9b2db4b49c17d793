// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a plain JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sValues;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return sValues;
            }
        }

        // Forgets what was not saved; the file is read again when next needed.
        internal static void Reset()
        {
            sValues = null;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is long ? (int)(long)value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = (long)value; }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is double ? (float)(double)value : defaultValue;
        }

        public static void SetFloat(string key, float value) { Values[key] = (double)value; }

        /// <summary>
        /// Values reach the file only through this call, whereas Unity also writes preferences to
        /// disk by itself when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, new JsonSerializerSettings { FloatFormatHandling = FloatFormatHandling.Symbol }));
        }
    }
}
