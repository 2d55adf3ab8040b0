/*
 * Checks when a world map field opens. Each test builds the Forest and its star panel by hand,
 * adds Kingdom progress through TileMapStates where it needs some, and runs frames through
 * PlayerLoop. It then checks the field's visibility, its star panel text and locks, and the unlock
 * lists kept in BrisabexData. The constructor and Dispose clear StorageManager on both ends of
 * every test, and the constructor sets LevelSelector.FieldType to the Kingdom.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Levels
{
    /// <summary>
    /// A field of the world map (WorldMapElement): it opens when its required field is finished and
    /// enough stars are earned, and a locked field can be bought with tokens, 100 per missing star.
    /// </summary>
    public class WorldMapTests : GameTest
    {
        public WorldMapTests()
        {
            StorageManager.ClearAll();
            LevelSelector.FieldType = FieldTypes.Kingdom;
        }

        public override void Dispose()
        {
            StorageManager.ClearAll();
            base.Dispose();
        }

        /// <summary>
        /// The Forest on the world map, needing the Kingdom and 5 stars, with its star panel.
        /// </summary>
        static WorldMapElement Forest()
        {
            var root = new GameObject("WorldMap");
            // The root stays inactive while parts and fields are added and is activated only once
            // all are set, since by Unity's rules components run Awake and OnEnable only when
            // their object becomes active.
            root.SetActive(false);
            var camera = Part(root, "Main Camera");
            // Tagged MainCamera so that Camera.main finds this camera.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var forest = new GameObject("Forest");
            forest.transform.SetParent(root.transform, false);
            var element = forest.AddComponent<WorldMapElement>();
            element.Field = FieldTypes.Forest;
            element.RequireField = FieldTypes.Kingdom;
            element.StarsNeeded = 5;
            element.ObjectsToHide = new GameObject[0];
            element.Animations = new Animation[0];

            var gui = new GameObject("GUI");
            gui.transform.SetParent(forest.transform, false);
            element.GUI = gui.AddComponent<WorldMapElementGUI>();
            element.GUI.Lock = gui.AddComponent<Image>();
            var stars = new GameObject("Stars");
            stars.transform.SetParent(gui.transform, false);
            element.GUI.StarsGUI = stars.AddComponent<WorldMapStarGUI>();
            element.GUI.StarsGUI.Panel = Part(stars, "Panel").AddComponent<Image>();
            element.GUI.StarsGUI.Lock = Part(stars, "Lock").AddComponent<Image>();
            element.GUI.StarsGUI.Star = Part(stars, "Star").AddComponent<Image>();
            element.GUI.StarsGUI.Text = Part(stars, "Text").AddComponent<Text>();
            root.SetActive(true);
            return element;
        }

        static GameObject Part(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// Finishes the Kingdom's boss level (7) with all three stars, and levels 0 and 1 with one.
        /// </summary>
        static void FinishKingdom()
        {
            // A plain TileMapStat counts one star and one with EnemyPercentages = 1 counts three,
            // so this gives 1 + 1 + 3 = 5 stars, as the 5/8 shown in the purchase test confirms.
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 0).AddStat(new TileMapStat());
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 1).AddStat(new TileMapStat());
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 7).AddStat(new TileMapStat { EnemyPercentages = 1 });
        }

        [Fact]
        public void AFieldStaysClosedUntilItsRequiredFieldIsFinished()
        {
            var forest = Forest();
            // With no Kingdom progress, the Forest and its star panel stay hidden after a frame.
            PlayerLoop.RunFrame();
            Assert.False(forest.visible);
            Assert.False(forest.GUI.StarsGUI.Visible);

            // A click on a field whose required field is unfinished keeps its lock shown and
            // brings up no token offer.
            forest.OnClick();
            PlayerLoop.RunFrame();
            Assert.True(forest.GUI.Lock.enabled);
            Assert.Null(Object.FindObjectOfType<PopUpAskGUI>());
        }

        [Fact]
        public void AFieldOpensWhenItsRequiredFieldIsFinishedWithEnoughStars()
        {
            FinishKingdom();
            // Another three-star level raises the total to 5 + 3 = 8, above the 5 the Forest
            // needs.
            TileMapStates.GetTileMapState(FieldTypes.Kingdom, 2).AddStat(new TileMapStat { EnemyPercentages = 1 });
            Assert.Equal(8, TileMapStates.TotalStars);

            var forest = Forest();
            PlayerLoop.RunFrames(60);

            Assert.True(forest.visible);
            Assert.True(forest.GUI.StarsGUI.Visible);
            Assert.Equal("0/24", forest.GUI.StarsGUI.Text.text);
            // Seeing the field open records it in FieldUnlockSeen.
            Assert.Contains((int)FieldTypes.Forest, BrisabexData.Instance.FieldUnlockSeen);
        }

        [Fact]
        public void ALockedFieldCanBeBoughtWithTokensForTheMissingStars()
        {
            FinishKingdom();
            UserData.TotalTokens = 1000;
            var forest = Forest();
            // With 5 stars earned against 8 needed, the field stays closed, but its star panel
            // shows the count.
            forest.StarsNeeded = 8;
            PlayerLoop.RunFrame();
            Assert.False(forest.visible);
            Assert.True(forest.GUI.StarsGUI.Visible);
            Assert.Equal("5/8", forest.GUI.StarsGUI.Text.text);

            // Three stars are missing: the offer is 300 tokens.
            forest.OnClick();
            PlayerLoop.RunFrame();
            // The offer is the PopUpAskGUI found in the scene after the click's frame, and
            // pressing its Yes button buys the field.
            var ask = Object.FindObjectOfType<PopUpAskGUI>();
            Assert.NotNull(ask);
            ask.YesButton.onClick.Invoke();
            PlayerLoop.RunFrames(60);

            // 1000 - 3 × 100 = 700 tokens remain.
            Assert.Equal(700, UserData.TotalTokens);
            // The purchase is recorded in FieldsUnlockedForToken, the field opens and the star
            // panel's lock object is deactivated.
            Assert.Contains((int)FieldTypes.Forest, BrisabexData.Instance.FieldsUnlockedForToken);
            Assert.True(forest.visible);
            Assert.False(forest.GUI.StarsGUI.Lock.gameObject.activeSelf);
        }
    }
}
