namespace Game.Tests.InLevel
{
    /// <summary>
    /// Base of the level's tests: besides a fresh engine loop and data folder, the game's static
    /// state starts over as in a new process (the save, the knight's skills and pickup, the pools).
    /// </summary>
    public abstract class LevelTest : GameTest
    {
        protected LevelTest()
        {
            Reset();
        }

        public override void Dispose()
        {
            base.Dispose();
            Reset();
        }

        /// <summary>
        /// Loads the Kingdom's level 1; with an index, the knight wears that armor of the catalogue
        /// (each of its life skills is a life in the level).
        /// </summary>
        internal static LevelScene LoadKingdomLevel(int armor = 0)
        {
            UserData.SelectedField = FieldTypes.Kingdom;
            UserData.SelectedLevel = 1;
            if (armor > 0)
            {
                Shop.PurchasedItem item = Shop.PurchasedItem.New(Shop.Store.Armors[armor]);
                BrisabexData.Instance.PurchasedItems.Add(item);
                Inventory.CurrentArmor = item;
            }
            return LevelScene.Load();
        }

        /// <summary>Loads the field's level from its shipped map and starts the run.</summary>
        internal static LevelScene Play(FieldTypes field, int level)
        {
            UserData.SelectedField = field;
            UserData.SelectedLevel = level;
            LevelScene scene = LevelScene.Load();
            scene.StartRun();
            return scene;
        }

        static void Reset()
        {
            // As the game's start leaves it (GameManager's initialise-on-load): the camera follows
            // the knight, and what comes into its view shows.
            GameManager.pausedTimeScale = 1;
            StorageManager.ClearAll();
            Equipment.RefreshSkills();
            Equipment.CurrentPickup = null;
            Equipment.SkillsAdded.Clear();
            Equipment.SkillsRemoved.Clear();
            TileMapPool.ClearCaches();
            GameManager.NextScene = null;
            TutorialSequenceManager.ActiveSequenceID = -1;
        }
    }
}
