// Stand-in for NGUI's Localization and ByteReader (outside code no registry serves): the language file English.txt from Resources.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Localization
{
    static Localization mInstance;
    Dictionary<string, string> mDictionary;

    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("English");
                mInstance = new Localization();
                mInstance.mDictionary = asset != null ? new ByteReader(asset).ReadDictionary() : new Dictionary<string, string>();
            }
            return mInstance;
        }
    }

    public bool ContainsKey(string key)
    {
        return mDictionary.ContainsKey(key);
    }

    /// <summary>The text for key, or key itself when the language file lacks it.</summary>
    public static string Localize(string key)
    {
        string value;
        return instance.mDictionary.TryGetValue(key, out value) ? value : key;
    }
}

public class ByteReader
{
    readonly byte[] mBuffer;

    public ByteReader(byte[] bytes) { mBuffer = bytes; }
    public ByteReader(TextAsset asset) { mBuffer = asset.bytes; }

    /// <summary>"key = value" lines, both sides trimmed; blank and "//" lines skipped; "\n" in a value becomes a newline.</summary>
    public Dictionary<string, string> ReadDictionary()
    {
        var dict = new Dictionary<string, string>();
        using (var reader = new StringReader(Encoding.UTF8.GetString(mBuffer)))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.StartsWith("//")) continue;
                int eq = line.IndexOf('=');
                if (eq < 0) continue;
                dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
        }
        return dict;
    }
}
