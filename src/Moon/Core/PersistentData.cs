/*
 * Keeps string key-value pairs in memory as a Singleton, loading only Level from PlayerPrefs with
 * "Start" as its default. Other keys appear only after SetValue, and nothing is written to
 * PlayerPrefs until Save stores every entry.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Moon.Core
{
    public class PersistentData : Singleton<PersistentData>
    {
        private Dictionary<string, string> data;

        private PersistentData()
        {
            data = new Dictionary<string, string>();
            data["Level"] = PlayerPrefs.GetString("Level", "Start");
        }

        public bool HasKey(string key)
        {
            return data.ContainsKey(key);
        }

        public void SetValue(string key, string value)
        {
            data[key] = value;
        }

        public string GetValue(string key)
        {
            // An unknown key throws KeyNotFoundException, so check HasKey first.
            return data[key];
        }

        public void Save()
        {
            foreach (string key in data.Keys)
            {
                PlayerPrefs.SetString(key, data[key]);
            }
            PlayerPrefs.Save();
        }
    }
}
