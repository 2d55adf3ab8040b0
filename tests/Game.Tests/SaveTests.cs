/*
 * Saves through the same static calls the game uses and checks the files on disk, whose first byte
 * is the version number of the serializer that wrote them. StorageManager.ClearAll acts as a
 * restart: objects held in memory are dropped and later reads load from the saved files, so the
 * tests save, clear and read back. The cases are first-start defaults, a round trip, saving on
 * pause, JSON and protobuf files side by side, a damaged file and a cleared save.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Saving and loading progress through StorageManager and UserData, as the game calls them.
    /// StorageManager is static, so each test starts and ends with a cleared one (a new process).
    /// </summary>
    public class SaveTests : GameTest
    {
        public SaveTests()
        {
            StorageManager.ClearAll();
        }

        public override void Dispose()
        {
            StorageManager.ClearAll();
            base.Dispose();
        }

        static string SaveFile
        {
            get { return StorageManager.GetFileName(typeof(BrisabexData)); }
        }

        [Fact]
        public void FirstStartGivesTheDefaultsAndASavedChangeLoadsBackInANewProcess()
        {
            // There is no file yet, so the values read below are the first-start defaults.
            Assert.False(File.Exists(SaveFile));

            Assert.Equal(1000, UserData.TotalCoins);
            Assert.Equal(100, UserData.TotalLives);
            Assert.Equal(2, BrisabexData.Instance.PurchasedItems.Count);
            Assert.Single(BrisabexData.Instance.AlwaysOnItems);
            Assert.Equal(KeyCode.Space, UserData.GetKey("jump"));
            Assert.Equal(UserData.DefaultKeyMapping(), BrisabexData.Instance.KeyMapping);

            UserData.TotalCoins += 250;
            UserData.SetKey("jump", KeyCode.W);
            BrisabexData.Instance.MusicOn = false;
            // Nothing is written until SaveLocal.
            BrisabexData.SaveLocal();

            Assert.True(File.Exists(SaveFile));
            Assert.Equal(BasicSingleton<ProtobufSerializer>.Instance.VersionNumber, File.ReadAllBytes(SaveFile)[0]);

            // After the restart the values come from the file: 1000 + 250 = 1250 coins, the new
            // jump key and music off.
            StorageManager.ClearAll();

            Assert.Equal(1250, UserData.TotalCoins);
            Assert.Equal(100, UserData.TotalLives);
            Assert.Equal(KeyCode.W, UserData.GetKey("jump"));
            Assert.False(BrisabexData.Instance.MusicOn);
            Assert.Equal(2, BrisabexData.Instance.PurchasedItems.Count);
        }

        [Fact]
        public void GoingToTheBackgroundSavesEverything()
        {
            // This test alone boots the game, with Startup as its only build scene, before any
            // value changes.
            PlayerLoop.SetBuildScenes(new[] { "Startup" });
            PlayerLoop.Boot(typeof(StorageManager).Assembly);
            var handler = CoroutineHandler.Instance;

            UserData.TotalTokens = 7;
            StorageManager.Data<User>().Name = "knight";
            // The changes live only in memory until the pause.
            Assert.False(File.Exists(SaveFile));

            // Pausing, as when the app goes to the background, must write both BrisabexData and
            // User, which the reads after the restart prove.
            PlayerLoop.Pause(true);

            StorageManager.ClearAll();
            Assert.Equal(7, UserData.TotalTokens);
            Assert.Equal("knight", StorageManager.Data<User>().Name);
        }

        [Fact]
        public void WhatProtobufCannotHandleIsSavedAsJsonAndEachFileIsReadByItsVersionsSerializer()
        {
            Assert.Same(BasicSingleton<JsonSerializer>.Instance, StorageManager.GetSerializerForType(typeof(User)));
            Assert.Same(BasicSingleton<ProtobufSerializer>.Instance, StorageManager.GetSerializerForType(typeof(BrisabexData)));

            var user = StorageManager.Data<User>();
            // Quotes and a non-ASCII letter check that the JSON text is escaped and encoded as
            // UTF-8 and reads back unchanged.
            user.Name = "Sir \"Quote\" Ünal";
            user.ID = 42;
            StorageManager.Save<User>(false);

            var bytes = File.ReadAllBytes(StorageManager.GetFileName(typeof(User)));
            Assert.Equal(BasicSingleton<JsonSerializer>.Instance.VersionNumber, bytes[0]);
            // Past the version byte, the file is UTF-8 JSON text, so it starts with a brace.
            Assert.StartsWith("{", Encoding.UTF8.GetString(bytes, 1, bytes.Length - 1));

            StorageManager.ClearAll();
            var loaded = StorageManager.Data<User>();
            // The object is read anew from disk, and UserId, which the test never set, comes back
            // equal too.
            Assert.NotSame(user, loaded);
            Assert.Equal("Sir \"Quote\" Ünal", loaded.Name);
            Assert.Equal(42, loaded.ID);
            Assert.Equal(user.UserId, loaded.UserId);

            // A save that an older build wrote as JSON is read by the JSON serializer, although the
            // type is now saved with protobuf, and the next save rewrites it so.
            var old = new BrisabexData();
            old.totalCoins = 4321;
            old.SelectedLevel = 5;
            BasicSingleton<JsonSerializer>.Instance.Save(typeof(BrisabexData), old, SaveFile);
            // JSON files carry version byte 1, and protobuf files carry 2, as the save below
            // shows.
            Assert.Equal(1, File.ReadAllBytes(SaveFile)[0]);

            Assert.Equal(4321, UserData.TotalCoins);
            Assert.Equal(5, UserData.SelectedLevel);
            Assert.Equal(KeyCode.Space, UserData.GetKey("jump"));

            BrisabexData.SaveLocal();
            Assert.Equal(2, File.ReadAllBytes(SaveFile)[0]);
            StorageManager.ClearAll();
            // The rewritten protobuf file keeps the coins through another restart.
            Assert.Equal(4321, UserData.TotalCoins);
        }

        [Fact]
        public void ADamagedSaveFileGivesANewSave()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
            // A protobuf version byte followed by bytes that cannot be read: loading gives the
            // defaults instead of failing.
            File.WriteAllBytes(SaveFile, new byte[] { 2, 0xFF, 0xFF, 0xFF });

            Assert.Equal(1000, UserData.TotalCoins);
            Assert.Equal(2, BrisabexData.Instance.PurchasedItems.Count);
        }

        [Fact]
        public void AClearedSaveStartsOverAsANewOne()
        {
            UserData.TotalCoins = 5;
            BrisabexData.SaveLocal();

            // Clear removes the file as well as the data in memory, so the next read starts from
            // the default 1000 coins.
            StorageManager.Clear<BrisabexData>();

            Assert.False(File.Exists(SaveFile));
            Assert.Equal(1000, UserData.TotalCoins);
        }
    }
}
