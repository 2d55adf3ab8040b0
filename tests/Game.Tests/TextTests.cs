/*
 * Checks that text keys resolve to their English text. This is tested through LanguageText on a
 * Text, in bulk for every key in the shipped JSON data and for achievements' incomplete
 * descriptions, through LanguageManager's formatting, sprite and pattern lookups, and in
 * RalroRoText's drawing of sprite tags. A key whose value equals the key itself counts as having
 * no text. That rule drives both the missing-key display and the bulk check.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TextTests : GameTest
    {
        [Fact]
        public void LanguageTextShowsTheTextOfItsKeyAndAMissingKeyShowsTheKey()
        {
            var go = new GameObject("BuyLabel");
            var text = go.AddComponent<Text>();
            var label = go.AddComponent<LanguageText>();

            label.Key = new LanguageKey("shop_button_buy");
            Assert.Equal("Buy", text.text);

            // Clearing the text and then disabling and re-enabling the component checks that
            // enabling it rewrites the text from its key.
            text.text = "";
            label.enabled = false;
            label.enabled = true;
            Assert.Equal("Buy", text.text);

            // An unknown key shows the key itself, and AddMissing relies on that same rule.
            label.Key = new LanguageKey("no_such_key");
            Assert.Equal("no_such_key", text.text);
        }

        [Fact]
        public void EveryTextKeyOfTheShippedDataAndScreensHasItsEnglishText()
        {
            var missing = new List<string>();
            // Walks every JSON file under Resources.Root and disposes each document after its keys
            // are collected. The file name goes with each key so that a failure says where the key
            // came from.
            foreach (string file in Directory.GetFiles(Resources.Root, "*.json", SearchOption.AllDirectories))
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
                    AddMissing(document.RootElement, Path.GetFileName(file), missing);
            // An achievement not yet done shows its description's "_incomplete" text.
            foreach (RalroRo.Achievement achievement in Achievements.Instance.AchievementList)
                if (achievement.InCompletedDescription.Value == achievement.InCompletedDescription.Key)
                    missing.Add(achievement.InCompletedDescription.Key);
            // Everything is collected first, so a single failure lists all the missing keys at
            // once.
            Assert.Empty(missing);
        }

        /// <summary>The keys of the LanguageKeys in the JSON ({"key": ..., "pattern": ...}) that show as they are.</summary>
        static void AddMissing(JsonElement json, string file, List<string> missing)
        {
            // An object with a non-empty string "key" is read as a LanguageKey and not searched
            // further. Any other object or array is searched recursively, and other values are
            // ignored. For example, {"a": [{"key": "x"}]} reaches the inner object through the
            // property and then the array. A "pattern" property, when present, must be a JSON
            // boolean, because GetBoolean throws on anything else.
            JsonElement key, pattern;
            if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("key", out key) && key.ValueKind == JsonValueKind.String && key.GetString() != "")
            {
                var languageKey = new LanguageKey(key.GetString()) { pattern = json.TryGetProperty("pattern", out pattern) && pattern.GetBoolean() };
                if (languageKey.Value == languageKey.Key) missing.Add(file + ": " + languageKey.Key);
            }
            else if (json.ValueKind == JsonValueKind.Object)
                foreach (JsonProperty property in json.EnumerateObject()) AddMissing(property.Value, file, missing);
            else if (json.ValueKind == JsonValueKind.Array)
                foreach (JsonElement item in json.EnumerateArray()) AddMissing(item, file, missing);
        }

        [Fact]
        public void TextsAreFormattedAndSpriteTagsBecomeQuadTags()
        {
            // Get fills the extra argument, 3, into the text of the key.
            Assert.Equal("You need 3 more stars", LanguageManager.Get("levelselector_not_enough_stars", 3));
            Assert.Equal("Rent", "shop_button_rent".LanguageManagerValue());

            string star = LanguageManager.Get("map_reward_star1");
            // The sprite tag in the text comes back as a quad tag that names the sprite and the
            // style. The two lookups below must then resolve both names.
            Assert.Equal("First <quad sprite=star style=Default> earned", star);
            Assert.NotNull(LanguageManager.GetSprite("star"));
            Assert.Equal(1f, LanguageManager.GetSpriteQuadStyle("Default").SizeScalar);

            // A pattern lookup gathers the texts of keys that share the prefix. The three tips
            // must include the value that a pattern LanguageKey for the same prefix gives.
            var tips = LanguageManager.GetPattern("tip_");
            Assert.Equal(3, tips.Count);
            Assert.Contains(new LanguageKey("tip_") { pattern = true }.Value, tips);
        }

        [Fact]
        public void RalroRoTextDrawsEachSpriteTagOnAQuadRendererOfItsOwn()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            var go = new GameObject("Reward", typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            var text = go.AddComponent<RalroRoText>();
            text.font = new Font();

            // Two copies of the star reward text hold two sprite tags. The text sits under a
            // Canvas, so ForceUpdateCanvases rebuilds it, and the rebuild must leave one child
            // object per tag.
            text.text = LanguageManager.Get("map_reward_star1") + " " + LanguageManager.Get("map_reward_star1");
            Canvas.ForceUpdateCanvases();
            Assert.Equal(2, go.transform.childCount);
            Assert.Equal("<quad>", go.transform.GetChild(0).name);
            Assert.NotNull(go.transform.GetChild(1).GetComponent<CanvasRenderer>());
        }
    }
}
