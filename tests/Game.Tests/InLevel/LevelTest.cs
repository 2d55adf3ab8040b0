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

        static void Reset()
        {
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
