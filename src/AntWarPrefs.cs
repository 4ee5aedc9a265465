/*
 * Wraps Unity PlayerPrefs so every key is stored under the "com.antwar." prefix. It also stores
 * types that PlayerPrefs cannot hold directly. Longs and doubles are written as ToString text and
 * read back with TryParse; DateTime goes through the long path via ToBinary; bools are stored as
 * the ints 1 or 0. Resource metrics are spread over several sub-keys under one root key, and a
 * string-to-int dictionary is flattened into "key=value" lines in one string. Each single-value
 * getter returns the caller's default when the key is missing.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

namespace AntWar
{
    /// <summary>
    /// Centralized location to save/load ant war specific prefs.
    /// </summary>
    public static class AntWarPrefs
    {
        /// <summary>
        /// Shared scratch buffer for SetDictionaryStringInt; it is emptied before and after each
        /// use so it holds no text between calls.
        /// </summary>
        private static StringBuilder s_StringBuilder = new StringBuilder();

        private const string KeyNamespace = "com.antwar";
        /// <summary>
        /// Prefix added to every key, e.g. key "slot1.food" is stored as "com.antwar.slot1.food".
        /// </summary>
        private const string KeyBase = KeyNamespace + ".";
        
        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(KeyBase + key);
        }
        
        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(KeyBase + key);
        }
        
        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(KeyBase + key, value);
        }
        public static string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(KeyBase + key, defaultValue);
        }
        
        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(KeyBase + key, value ? 1 : 0);
        }
        public static bool GetBool(string key, bool defaultValue)
        {
            // Only a stored 1 reads as true; a stored 2 or any other int reads as false.
            return PlayerPrefs.GetInt(KeyBase + key, defaultValue ? 1 : 0) == 1;
        }
        
        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(KeyBase + key, value);
        }
        public static int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(KeyBase + key, defaultValue);
        }
        
        public static void SetLong(string key, long value)
        {
            // PlayerPrefs has no long type, so the value is saved as decimal text through
            // SetString, which adds the prefix.
            SetString(key, value.ToString());
        }
        public static long GetLong(string key, long defaultValue)
        {
            long value;
            // The default is passed as text, so a missing key parses back to defaultValue; stored
            // text that fails to parse also falls back to it.
            if(!long.TryParse(GetString(key, defaultValue.ToString()), out value))
            {
                value = defaultValue;
            }
            return value;
        }
        
        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(KeyBase + key, value);
        }
        public static float GetFloat(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(KeyBase + key, defaultValue);
        }
        
        public static void SetDouble(string key, double value)
        {
            SetString(key, value.ToString());
        }
        public static double GetDouble(string key, double defaultValue)
        {
            double value;
            // Same string round trip as GetLong: missing or unparsable text yields defaultValue.
            if(!double.TryParse(GetString(key, defaultValue.ToString()), out value))
            {
                value = defaultValue;
            }
            return value;
        }

        public static void SetDateTime(string key, DateTime value)
        {
            // ToBinary packs the ticks and the Kind into one long, so FromBinary in GetDateTime
            // restores the same Kind.
            SetLong(key, value.ToBinary());
        }
        public static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            return DateTime.FromBinary(GetLong(key, defaultValue.ToBinary()));
        }

        // saves values from the resources to the save game.
        public static void SetResourceMetrics(string rootKey, ResourceMetrics resources)
        {
            // Each field gets its own sub-key under rootKey, e.g. rootKey "p1" writes
            // "com.antwar.p1.population".
            SetInt(rootKey + ".population", resources.Population);
            SetInt(rootKey + ".food", resources.Food);
            SetInt(rootKey + ".nest", resources.NestSize);
            SetInt(rootKey + ".gems", resources.Gems);
            SetFloat(rootKey + ".offence", resources.Offence);
            SetFloat(rootKey + ".defence", resources.Defence);
        }
        // sets values from the save game to the resources.
        public static void GetResourceMetrics(string rootKey, ResourceMetrics resources)
        {
            // The current field values serve as defaults, so a sub-key that was never saved leaves
            // that field unchanged.
            resources.Population = GetInt(rootKey + ".population", resources.Population);
            resources.Food       = GetInt(rootKey + ".food", resources.Food);
            resources.NestSize   = GetInt(rootKey + ".nest", resources.NestSize);
            resources.Gems       = GetInt(rootKey + ".gems", resources.Gems);
            resources.Offence    = GetFloat(rootKey + ".offence", resources.Offence);
            resources.Defence    = GetFloat(rootKey + ".defence", resources.Defence);
        }
        
        public static void SetDictionaryStringInt(string key, Dictionary<string, int> dictionary)
        {
            s_StringBuilder.Length = 0;
            
            foreach(string k in dictionary.Keys)
            {
                s_StringBuilder.Append(k);
                s_StringBuilder.Append('=');
                s_StringBuilder.Append(dictionary[k]);
                s_StringBuilder.Append('\n');
            }
            
            // Each entry was written as one "key=value" line. Trim removes the newline after the
            // last entry, and an empty dictionary saves an empty string.
            SetString(key, s_StringBuilder.ToString().Trim());
            
            s_StringBuilder.Length = 0;
        }
        public static void GetDictionaryStringInt(string key, Dictionary<string, int> dictionary)
        {
            // The target is emptied first, so keys missing from the saved text do not survive from
            // before the call.
            dictionary.Clear();
            
            // A missing key reads as an empty string; the text is turned into UTF-8 bytes and
            // parsed into string pairs by ByteReader.ReadDictionary.
            ByteReader reader = new ByteReader(Encoding.UTF8.GetBytes(GetString(key, string.Empty)));
            Dictionary<string, string> readDictionary = reader.ReadDictionary();
            foreach(string k in readDictionary.Keys)
            {
                int value;
                // Entries whose value is not an int are skipped, not stored.
                if(int.TryParse(readDictionary[k], out value))
                {
                    dictionary[k] = value;
                }
            }
        }
    }
}
