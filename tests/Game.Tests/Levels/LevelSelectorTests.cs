using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Levels
{
    /// <summary>
    /// The level selector of a field: its levels open as the ones before them are finished, choosing
    /// a level stores the choice and loads the level's scene, and a level is refused while worn-out
    /// armour is equipped.
    /// </summary>
    public class LevelSelectorTests : GameTest
    {
        public LevelSelectorTests()
        {
            StorageManager.ClearAll();
            LevelSelector.FieldType = FieldTypes.Kingdom;
            SceneManager.NextLevelName = null;
            // A new process has no level chosen yet (an earlier test's choice would block the next).
            typeof(LevelSelector).GetField("Clicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        }

        public override void Dispose()
        {
            StorageManager.ClearAll();
            base.Dispose();
        }

        /// <summary>
        /// The level selector screen on its canvas, showing the Kingdom field, with the world map's
        /// camera and the shop's door.
        /// </summary>
        static LevelSelector Screen()
        {
            var root = new GameObject("LevelSelector");
            root.SetActive(false);
            var camera = Part(root, "Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<WorldMapCamera>();
            Part(root, "Shop");
            var canvas = Part(root, "Canvas");
            canvas.AddComponent<Canvas>();
            var panel = Part(canvas, "Panel");
            var selector = panel.AddComponent<LevelSelector>();
            selector.TitleText = Part(panel, "Title").AddComponent<Text>();
            selector.Fieldpaths = new[] { new RalroRoBundleMonoObjectRef { GUID = "LevelSelector/Kingdom" } };
            root.SetActive(true);
            PlayerLoop.RunFrames(2);
            return selector;
        }

        static GameObject Part(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static LevelSelectorElement Level(int number)
        {
            return LevelSelector.Field.transform.Find("Level" + number).GetComponent<LevelSelectorElement>();
        }

        [Fact]
        public void TheFieldShowsItsLevelsOpenAsTheOnesBeforeThemAreFinished()
        {
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 0).AddStat(new TileMapStat());
            var selector = Screen();

            Assert.NotNull(LevelSelector.Field);
            Assert.Equal("field_kingdom_name", LevelSelector.Field.GetComponent<LevelSelectorField>().TitleText.Key);
            Assert.Equal(0, Level(1).ID);
            Assert.False(Level(1).transform.Find("Lock").gameObject.activeSelf);
            Assert.False(Level(2).transform.Find("Lock").gameObject.activeSelf);
            Assert.True(Level(3).transform.Find("Lock").gameObject.activeSelf);
        }

        [Fact]
        public void ChoosingALevelStoresItAndLoadsTheLevelScene()
        {
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 0).AddStat(new TileMapStat());
            Screen();

            LevelSelector.SelectLevel(Level(2));
            Assert.Equal(FieldTypes.Kingdom, UserData.SelectedField);
            Assert.Equal(1, UserData.SelectedLevel);
            Assert.Null(SceneManager.NextLevelName);

            PlayerLoop.RunFrames(65);
            Assert.Equal("Level1", SceneManager.NextLevelName);
        }

        [Fact]
        public void ALevelIsRefusedWhileTheArmourIsWornOut()
        {
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 0).AddStat(new TileMapStat());
            UserData.SelectedLevel = 0;
            Screen();
            Inventory.CurrentArmor.Durability = 0;

            LevelSelector.SelectLevel(Level(2));
            PlayerLoop.RunFrames(65);

            Assert.Equal(0, UserData.SelectedLevel);
            Assert.Null(SceneManager.NextLevelName);
            // The shop's hint opens instead, with the worn-out warning.
            Assert.True(DescriptionGUI.Instance.gameObject.activeInHierarchy);
            Assert.Contains(DescriptionGUI.Instance.GetComponentsInChildren<Text>(), text => text.text == "Needs repair");
        }
    }
}
