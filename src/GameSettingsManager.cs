/*
 * Loads game settings at startup from a previously downloaded copy in the documents folder, or
 * else from a bundled resource, then flattens their entries into four typed lookup tables that the
 * static getters read. Initialize must run before any getter. It ends by asking the server for the
 * current version. If the reply sorts after the loaded version, the settings are downloaded,
 * decrypted, saved over the local copy and reprocessed, which replaces the tables in place.
 */
using System;
using System.IO;
using System.Globalization;
using UnityEngine;
using RalroRo.Helpers;
using RalroRo.Extensions;
using System.Collections.Generic;

public class GameSettingsManager
{
    public const string SettingsName = "DefaultSettings";
    const string directoryName = "GameSettings";
    public static GameSettings SelectedGameSettings;
    private static string defaultFileLocation;
    private static string downloadedFileLocation;
    private static readonly Dictionary<string, string> stringValues = new Dictionary<string, string>();
    private static readonly Dictionary<string, float> floatValues = new Dictionary<string, float>();
    private static readonly Dictionary<string, int> intValues = new Dictionary<string, int>();
    private static readonly Dictionary<string, bool> boolValues = new Dictionary<string, bool>();

    public static string GetVersionCheckURL() => $"{URLHelper.BaseGamesURLWithBundle}/crud.php?operation=GetGameSettingsVersion&local=1";
    public static string DownloadGameSettingsURL() => $"{URLHelper.BaseGamesURLWithBundle}/crud.php?operation=DownloadGameSettings&local=1";

    /// <summary>
    /// Each getter indexes its table directly, so a key that is absent, or stored under another
    /// type, throws KeyNotFoundException.
    /// </summary>
    public static float GetFloat(string key) => floatValues[key];
    public static float GetInt(string key) => intValues[key];
    public static bool GetBoolean(string key) => boolValues[key];
    public static string GetString(string key) => stringValues[key];

    /// <summary>
    /// Recreates the settings folder on every access if it is missing, so callers can write into it
    /// without checking first.
    /// </summary>
    static string FileLocation
    {
        get
        {
            if (!Directory.Exists(PathHelper.Documents + directoryName))
            {
                Directory.CreateDirectory(PathHelper.Documents + directoryName);
            }
            return PathHelper.Documents + directoryName;
        }
    }

    public static string DefaultFileLocation => defaultFileLocation ?? (defaultFileLocation = $"Default/GameSettings/{SettingsName}");
    public static string DownloadedFileLocation => downloadedFileLocation ?? (downloadedFileLocation = $"{FileLocation}/{SettingsName}.txt");

    public static void Initialize()
    {
        bool fileExist = false;

        // Any file whose path contains the settings file name counts as found, and the loop stops
        // at the first match.
        string[] files = Directory.GetFiles(FileLocation);
        for (int i = 0; i < files.Length; i++)
        {
            if (fileExist)
            {
                break;
            }
            fileExist = files[i].Contains($"{SettingsName}.txt");
        }

        // The downloaded copy takes precedence over the bundled default. The resource path carries
        // no extension, as Resources.Load expects.
        SelectedGameSettings = fileExist? DownloadedFileLocation.FromJson<GameSettings>() : Resources.Load<TextAsset>(DefaultFileLocation).text.FromJsonString<GameSettings>();
        ProcessSettings(SelectedGameSettings);

        NetworkController.GET(GetVersionCheckURL(), OnVersionCheckResult);
    }

    private static void OnVersionCheckResult(bool success, WWW result)
    {
        if (!success)
        {
            return;
        }

        // The reply must parse as a whole number or the check is dropped. The comparison below
        // still uses the raw reply text, ordered ordinally against the stored version, and a
        // download starts only when the stored version sorts before it.
        if (!long.TryParse(result.text, out long intVersion))
        {
            return;
        }

        if (String.CompareOrdinal(SelectedGameSettings.Version, result.text) >= 0)
        {
            return;
        }

        NetworkController.GET(DownloadGameSettingsURL(), OnDownloadResult);
    }

    private static void OnDownloadResult(bool success, WWW result)
    {
        if (!success)
        {
            return;
        }

        string decryptedGameSettings = CryptoHelper.Decrypt(result.text);
        // The decrypted text is saved before it is parsed, so the next Initialize loads this copy
        // instead of the bundled default.
        FileHelper.WriteAllText(DownloadedFileLocation, decryptedGameSettings);

        GameSettings downloadedGameSettings = decryptedGameSettings.FromJsonString<GameSettings>();
        SelectedGameSettings = downloadedGameSettings;
        ProcessSettings(downloadedGameSettings);
    }

    private static void ProcessSettings(GameSettings gameSettings)
    {
        // Clearing all four tables first makes each load replace the previous values rather than
        // merge with them. Add throws if one load holds the same key twice for one type.
        boolValues.Clear();
        floatValues.Clear();
        stringValues.Clear();
        intValues.Clear();

        for (int i = 0; i < gameSettings.Entries.Count; i++)
        {
            switch ((GameSettingsEntry.SettingsType)gameSettings.Entries[i].Type)
            {
                case GameSettingsEntry.SettingsType.String:
                    stringValues.Add(gameSettings.Entries[i].Key, gameSettings.Entries[i].Value);
                    break;
                case GameSettingsEntry.SettingsType.Int:
                    intValues.Add(gameSettings.Entries[i].Key, Convert.ToInt32(gameSettings.Entries[i].Value));
                    break;
                case GameSettingsEntry.SettingsType.Float:
                    // Invariant culture makes "1.5" read as 1.5 whatever the device locale. The
                    // int conversion above uses the current culture.
                    floatValues.Add(gameSettings.Entries[i].Key, Convert.ToSingle(gameSettings.Entries[i].Value, CultureInfo.InvariantCulture));
                    break;
                case GameSettingsEntry.SettingsType.Boolean:
                    // Only the exact lowercase text true gives true, so "True" or "1" give false.
                    // Entries whose type matches no case are skipped.
                    boolValues.Add(gameSettings.Entries[i].Key, gameSettings.Entries[i].Value == "true");
                    break;
            }
        }
    }
}
