/*
 * Keeps string key/value pairs in a list and persists them as JSON at the given path, with getters
 * and setters shaped like Unity's PlayerPrefs. The constructor sets the thread culture to en-US
 * and loads any existing file. Each Set call, and DeleteAll, writes the file straight away, while
 * DeleteKey changes only memory until the next Save. Numbers are stored as text and parsed back on
 * read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

[Serializable]
public class JsonPlayerPrefs
{
    [Serializable]
    private class PlayerPref
    {
        public string key;
        public string value;

        public PlayerPref(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }

    /// <summary>
    /// Searched front to back on every lookup; when a key appears twice, the first entry wins.
    /// </summary>
    [SerializeField] private List<PlayerPref> playerPrefs = new List<PlayerPref>();
    string savePath;

    public JsonPlayerPrefs(string path)
    {
        CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
        Thread.CurrentThread.CurrentCulture = culture;
        savePath = path;
        if (File.Exists(savePath))
        {
            using (StreamReader r = new StreamReader(savePath))
            {
                string json = r.ReadToEnd();
                JsonPlayerPrefs data = JsonUtility.FromJson<JsonPlayerPrefs>(json);
                // When deserialization yields null, the empty list from the field initializer is
                // kept.
                if (data != null)
                {
                    playerPrefs = data.playerPrefs;
                }


            }
        }
    }

    public void DeleteAll()
    {
        playerPrefs.Clear();
        Save();
    }
    public void DeleteKey(string key)
    {
        // Walks backwards so RemoveAt does not shift entries still to be checked; every entry with
        // the key is removed, but nothing is written to disk.
        for (int i = playerPrefs.Count - 1; i >= 0; i--)
        {
            if (playerPrefs[i].key == key)
            {
                playerPrefs.RemoveAt(i);
            }
        }
    }

    public float GetFloat(string key, float defaultValue = 0)
    {
        PlayerPref playerPref;
        float value;
        // Parses with en-US and NumberStyles.Any, so "1.5" gives 1.5; a missing key or text that
        // does not parse returns defaultValue.
        if (TryGetPlayerPref(key, out playerPref)
            && float.TryParse(playerPref.value, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out value))
        {
            return value;
        }
        return defaultValue;
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        PlayerPref playerPref;
        int value;
        if (TryGetPlayerPref(key, out playerPref)
            && int.TryParse(playerPref.value, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public string GetString(string key, string defaultValue = "")
    {
        PlayerPref playerPref;
        if (TryGetPlayerPref(key, out playerPref))
        {
            return playerPref.value;
        }
        return defaultValue;
    }

    public bool HasKey(string key)
    {
        for (int i = 0; i < playerPrefs.Count; i++)
        {
            if (playerPrefs[i].key == key)
            {
                return true;
            }
        }
        return false;
    }

    public void Save()
    {

        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
        CultureInfo culture = CultureInfo.CreateSpecificCulture("en-US");
        Thread.CurrentThread.CurrentCulture = culture;
        var json = JsonUtility.ToJson(this);
        using (StreamWriter writer = new StreamWriter(savePath))
        {
            writer.WriteLine(json);
        }
    }

    /// <summary>
    /// ToString uses the thread culture, which the constructor set to en-US, so the text reads back
    /// through GetFloat's en-US parse.
    /// </summary>
    public void SetFloat(string key, float value)
    {
        SetString(key, value.ToString());
    }

    public void SetInt(string key, int value)
    {
        SetString(key, value.ToString());
    }

    public void SetString(string key, string value)
    {
        PlayerPref playerPref;
        // Updates the first matching entry in place rather than adding a duplicate.
        if (TryGetPlayerPref(key, out playerPref))
        {
            playerPref.value = value;
        }
        else
        {
            playerPrefs.Add(new PlayerPref(key, value));
        }
        Save();
    }

    private bool TryGetPlayerPref(string key, out PlayerPref playerPref)
    {
        playerPref = null;
        for (int i = 0; i < playerPrefs.Count; i++)
        {
            if (playerPrefs[i].key == key)
            {
                playerPref = playerPrefs[i];
                return true;
            }
        }
        return false;
    }
}
