// Part of the stand-in of the game's server (a plain stand-in, not a rebuild of a game's server):
// the one setting the server shares with the game, the key of the game's cipher (CryptoHelper, whose
// file the server compiles as it is). The key is read from the game's shipped ComponentSettings.json,
// copied beside the server.
using System;
using System.IO;
using System.Text.Json;

namespace RalroRo.Settings.Component
{
    internal sealed class ComponentSettings
    {
        public const string FileName = "ComponentSettings.json";

        static ComponentSettings instance;

        public static ComponentSettings Instance
        {
            get
            {
                if (instance == null) instance = Load(Path.Combine(AppContext.BaseDirectory, FileName));
                return instance;
            }
        }

        public int[] CryptoBaseKey = new int[0];

        static ComponentSettings Load(string path)
        {
            var settings = new ComponentSettings();
            using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement key;
                if (json.RootElement.TryGetProperty("CryptoBaseKey", out key))
                {
                    var values = new int[key.GetArrayLength()];
                    int i = 0;
                    foreach (JsonElement value in key.EnumerateArray()) values[i++] = value.GetInt32();
                    settings.CryptoBaseKey = values;
                }
            }
            return settings;
        }
    }
}
