/*
 * Runs one level from load to result screen and turns input into player actions. Start clears the
 * static state, loads the selected map prefab and builds the HUD, then shows the item-damage and
 * intro screens before a start is allowed. Update polls input each frame. Before the game has
 * started, an attack press goes through StartGame and OnGameStart, and RunGame then sets
 * GameStarted and raises LevelStart after the start animation delay. The restart methods move the
 * player and call PrepareToStart, which clears the started flags again. EndLevel totals the
 * level's stats, credits the user, grants achievements and sends analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalroRo;
using RalroRo.Attributes;
using RalroRo.Extensions;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

[RalroRoSingleton(DontCreateNew = true)]
public class GameControl : RalroRoSingleton<GameControl>
{
    /// <summary>
    /// Each event starts with an empty delegate, so raising it without subscribers does not throw.
    /// LevelReset is raised in PrepareToStart, LevelInitEnded in OnLevelInitEnded,
    /// LevelBecameToStart in OnGameStart and LevelStart in RunGame.
    /// </summary>
    public event Action LevelReset = delegate { };
    public event Action LevelInitEnded = delegate { };
    public event Action LevelBecameToStart = delegate { };
    public event Action LevelStart = delegate { };

    /// <summary>
    /// OnCoinsChanged carries the change that AddCoin actually applied, not the requested amount.
    /// OnEndLevel is raised by EndLevel after the user totals have been credited.
    /// </summary>
    public event Action<int> OnCoinsChanged = delegate {};
    public event Action OnEndLevel = delegate {};

    bool AttackScaling = false;
    bool JumpScaling = false;

    /// <summary>
    /// The static fields below are shared with other classes and set back to their defaults by
    /// ResetStaticVariables when Start runs.
    /// </summary>
    public static TileMap CurrentMap;
    public static GameObject CurrentMapGameObject;
    public static int DistanceTravelled;
    public static bool FlappyControl;
    public static float MapPercentage;

    /// <summary>
    /// Names the binding that UserData.GetKey looks up for attacking; while InvertedControl is set,
    /// attack and jump swap, so the attack input reads the "jump" binding.
    /// </summary>
    public static string AttackKey
    {
        get { return InvertedControl ? "jump" : "attack"; }
    }
    public static string JumpKey
    {
        get { return InvertedControl ? "attack" : "jump"; }
    }

    public static bool GameStarted;
    public static bool FirstStart;
    public static bool WaitForStartAnimToFinish;
    /// <summary>
    /// CanStart is set only in StartIntroPaper, so StartGame ignores every press until the intro
    /// has been shown.
    /// </summary>
    public bool CanStart;

    public static bool EligibleForSwiftWindAchievement;

    public static bool InvertedControl;

    public static TileMapState CurrentLevelState;
    public static TileMapStat CurrentLevelStat;
    public static int CurrentEnemiesKilledSaved;
    public static int CurrentEnemiesKilled;

    public bool Cancontrol
    {
        get { return Player.isAlive; }
    }

    /// <summary>
    /// Disables each on-screen attack or jump button while that player action runs and re-enables
    /// it when the action finishes; Player.Instance must already exist here.
    /// </summary>
    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        Player.Instance.OnAttackFinished += OnAttackFinished;
        Player.Instance.OnJumpFinished += OnJumpFinished;
        Player.Instance.OnAttackStarted += OnAttackStarted;
        Player.Instance.OnJumpStarted += OnJumpStarted;
    }

    public static void EndLevel()
    {
        // Counts only elements whose masked type is Enemy and whose name contains neither
        // "Citizens" nor "Guard_Fleeing", so those characters do not affect the kill percentage.
        var enemyCount =
            CurrentMap.Elements.Count(
                p =>
                ((p.Type & ElemType.Mask) == ElemType.Enemy) &&
                (!p.Name.Contains("Citizens") && (!p.Name.Contains("Guard_Fleeing"))));

        // AddStat receives the stat object before the enemy percentage, reward-modifier bonuses
        // and Finish are applied below.
        CurrentLevelState.AddStat(CurrentLevelStat);
        Debug.Log("Level finished " + CurrentLevelState.LevelName + " - " + CurrentLevelState.Level +
                  CurrentLevelState.StarCount);

        // For example, 6 kills against 8 counted enemies gives 0.75, and extra kills clamp to 1.
        // With 0 enemies and 0 kills, 0/0f is NaN, which Clamp01 passes through, so the next line
        // sets it to 0.
        CurrentLevelStat.EnemyPercentages = Mathf.Clamp01(CurrentEnemiesKilled / (float) enemyCount);

        if (float.IsNaN(CurrentLevelStat.EnemyPercentages)) CurrentLevelStat.EnemyPercentages = 0;

        // Adds the AdditionalCoins and Tokens of every active reward modifier before Finish runs
        // and before the totals are credited to UserData.
        CurrentLevelStat.Coins += CurrentLevelState.CurrentRewardModifiers.Sum(p => p.AdditionalCoins);
        CurrentLevelStat.Tokens += CurrentLevelState.CurrentRewardModifiers.Sum(p => p.Tokens);

        CurrentLevelStat.Finish();

        UserData.TotalCoins += CurrentLevelStat.Coins;
        UserData.TotalTokens += CurrentLevelStat.Tokens;

        Instance.OnEndLevel();

        // Only level 0 of the Kingdom field grants a level-complete achievement here; other fields
        // and levels fall through.
        switch ((FieldTypes)CurrentLevelState.Field)
        {
            case FieldTypes.Kingdom:
                switch (CurrentLevelState.Level)
                {
                    case 0:
                        Achievements.Consume(AchievementCategoryType.LevelComplete_Kingdom_1, 1);
                        break;
                }
                break;
        }

        if (CurrentEnemiesKilled == 0)
            Achievements.Consume(AchievementCategoryType.LevelComplete_WithoutKillingAnyone, 1);

        // Tutorial levels never count toward the no-death achievement.
        if (CurrentLevelStat.LifeLoss == 0 && !CurrentMap.IsTutorialLevel)
            Achievements.Consume(AchievementCategoryType.LevelComplete_WithoutDie, 1);

        if (EligibleForSwiftWindAchievement)
            Achievements.Consume(AchievementCategoryType.Control_Fly_PegasusPeace, 1);
        // StartTime and EndTime are used as DateTime ticks of 100 ns, so ends 300,000,000 ticks
        // apart report 30 seconds.
        Analytics.CustomEvent("LevelComplete", new Dictionary<string, object>
        {
            {"Name", CurrentLevelState.LevelName},
            {"Stars", CurrentLevelState.StarCount},
            {"Coins", CurrentLevelStat.Coins},
            {"TotalCoins", UserData.TotalCoins},
            {"DeathCount", CurrentLevelStat.LifeLoss},
            {"ContinueUsed", CurrentLevelStat.ContinueUsed},
            {"TimeInSeconds", (new DateTime(CurrentLevelStat.EndTime) - new DateTime(CurrentLevelStat.StartTime)).TotalSeconds}
        });
        // The Google event is sent only when the component setting enables it; the Unity Analytics
        // event above is always sent.
        if (RalroRo.Settings.Component.ComponentSettings.Instance.Analytics_Google)
        {
            GoogleAnalytics.LogEvent("LevelComplete", CurrentLevelState.LevelName);
        }
        TileMapPool.ForceStopElements();
    }

    /// <summary>
    /// Uploads the gameplay log, shows the boss result screen on boss levels or the normal one
    /// otherwise, then hides the in-game GUI.
    /// </summary>
    public static void FireWorkEnded()
    {
        TileMapLogger.Instance.UploadGamePlay();

        
        if (CurrentMap.IsBossLevel)
            BossResultGUI.Show();
        else
            ResultGUI.Show();

        IngameGUI.HideAll();
    }

    /// <summary>
    /// Destroys any TileMap already in the scene before building a fresh stat and the saved state
    /// for the selected field and level.
    /// </summary>
    public static void LoadMap()
    {
        CurrentMap = FindObjectOfType<TileMap>();

        if (CurrentMap)
            Destroy(CurrentMap.gameObject);

        CurrentLevelStat = new TileMapStat();
        CurrentLevelState = TileMapStates.GetTileMapState(UserData.SelectedField, UserData.SelectedLevel);
        // Sections is indexed by the field enum cast to int, and Levels by the selected level
        // index.
        var mapLoader = Levels.Instance.Sections[(int) UserData.SelectedField].Levels[UserData.SelectedLevel];
        var mapFile = mapLoader.Prefab.LoadAsset<GameObject>();

        // If the prefab asset fails to load, instantiation and all of the map setup below are
        // skipped.
        if (!mapFile) return;

        CurrentMapGameObject = (GameObject) Instantiate(mapFile);

        CurrentMap = CurrentMapGameObject.GetComponent<TileMap>();

        CurrentMap.Setup();

        MapSettings.ApplySettings(CurrentMap.MapSettingName);

        Player.Instance.flyController.MaxY = CurrentMap.MaxFlyY;

        TileMapWeather.SetWeather(CurrentMap.WeatherType);

        MusicManager.Preload(UserData.SelectedField);

        MusicManager.StartMusic((FieldTypes) CurrentMap.FieldIndex, CurrentMap.LevelIndex);

        // The achievement can only be earned on maps with a pegasus zone that are neither tutorial
        // nor boss levels.
        EligibleForSwiftWindAchievement = CurrentMap.hasPegasusZone && !CurrentMap.IsTutorialLevel && !CurrentMap.IsBossLevel;
    }

    /// <summary>
    /// Start invokes this one second after the item-damage screen closes. The callback passed to
    /// IntroGUI calls StartGame, and setting CanStart lets StartGame proceed from now on.
    /// </summary>
    public void StartIntroPaper()
    {
        IntroGUI.Show(true, true, () =>
        {
            StartGame();
        });
        MainCamera.Instance.CancelFocus();
        MainCamera.CameraMode = MainCamera.CameraModeEnum.Left;

        CanStart = true;
    }

    /// <summary>
    /// Places the player at the map spawn with z forced to 0, resets the start state and then
    /// notifies subscribers.
    /// </summary>
    public void OnLevelInitEnded()
    {
        Player.SetPosition(CurrentMap.PlayerSpawnPoint.SetZ(0), true);

        PrepareToStart();

        LevelInitEnded();
    }

    public static void LoadNextPhase()
    {
        if (CurrentMap != null)
        {
            CurrentMap.NextPhase();
        }
    }
    /// <summary>
    /// Runs SetGUI first if it has not run yet, because SetGUI shows the HUD and would otherwise
    /// undo this hide later.
    /// </summary>
    public static void HideGUI()
    {
        if (!Instance.guiInitialized)
        {
            Instance.SetGUI();
        }
        IngameGUI.HideAll();
    }

    private bool guiInitialized;
    /// <summary>
    /// Guarded by guiInitialized, so the HUD is built once per instance. Level index 7 shows the
    /// boss bar and skips all collectible and distance markers.
    /// </summary>
    private void SetGUI()
    {
        if (guiInitialized)
            return;
        IngameGUI.HideBoss();
        IngameGUI.ShowHud();

        if (CurrentMap.LevelIndex == 7)
        {
            IngameGUI.ShowBoss();
        }
        else
        {
            if (!CurrentMap.IsTutorialLevel && !CurrentMap.IsBossLevel)
            {
                CollectiblesGUI.Instance.SetCollectible(CollectibleType.Special1, CurrentLevelState.Completed(MapRewardSettingEnum.Collectible1));
                CollectiblesGUI.Instance.SetCollectible(CollectibleType.Special2, CurrentLevelState.Completed(MapRewardSettingEnum.Collectible2));
                CollectiblesGUI.Instance.SetCollectible(CollectibleType.Special3, CurrentLevelState.Completed(MapRewardSettingEnum.Collectible3));
                CollectiblesGUI.Instance.SetCollectible(CollectibleType.Bugaboo, CurrentLevelState.Completed(MapRewardSettingEnum.Bugaboo));
                CollectiblesGUI.Instance.SetCollectible(CollectibleType.Chest, CurrentLevelState.Completed(MapRewardSettingEnum.Chest));
            }

            for (int i = 0, count = CurrentMap.CheckPoints.Count; i < count; i++)
            {
                // Each marker is the x position divided by the span from spawn to end. For
                // example, with spawn at 10, end at 210 and a checkpoint at 110, 110/200 gives
                // 0.55. DistanceGUI.checkPoints needs a slot for every map checkpoint.
                var p = CurrentMap.CheckPoints[i].WorldPosition.x / (CurrentMap.EndPoint.x - CurrentMap.playerSpawnPoint.x);
                DistanceGUI.Instance.checkPoints[i] = p;
            }

            // Each marker below is shown only when the equipment allows it, and its icon is hidden
            // if the item is missing from the map or already collected.
            if (Equipment.CanSeeBugaboo)
            {
                var   bug = CurrentMap.Collectibles.Find(p => p.Name == "Bugaboo_Collectible");

                if (bug != null && !CurrentLevelState.Completed(MapRewardSettingEnum.Bugaboo))
                    DistanceGUI.BugabooPercentage = bug.WorldPosition.x / (CurrentMap.EndPoint.x - CurrentMap.playerSpawnPoint.x);
                else
                    DistanceGUI.Instance.Bugaboo.gameObject.SetActive(false);
            }

            if (Equipment.CanSeeChest)
            {
                var chest = CurrentMap.Collectibles.Find(p => p.Name == "Chest_Collectible");

                if (chest != null && !CurrentLevelState.Completed(MapRewardSettingEnum.Chest))
                    DistanceGUI.ChestPercentage = chest.WorldPosition.x / (CurrentMap.EndPoint.x - CurrentMap.playerSpawnPoint.x);
                else
                    DistanceGUI.Instance.Chest.gameObject.SetActive(false);
            }


            if (Equipment.CanSeeCollectibles)
            {
                // The name is built from the field enum's name, so the Kingdom field looks for
                // "Kingdom_Collectible1".
                var collestible1 = CurrentMap.Collectibles.Find(p => p.Name == UserData.SelectedField + "_Collectible1");

                if (collestible1 != null && !CurrentLevelState.Completed(MapRewardSettingEnum.Collectible1))
                    DistanceGUI.Collectibles[0].Percentage = collestible1.WorldPosition.x / (CurrentMap.EndPoint.x - CurrentMap.playerSpawnPoint.x);
                else
                    DistanceGUI.Collectibles[0].gameObject.SetActive(false);

                collestible1 = CurrentMap.Collectibles.Find(p => p.Name == UserData.SelectedField + "_Collectible2");

                if (collestible1 != null && !CurrentLevelState.Completed(MapRewardSettingEnum.Collectible2))
                    DistanceGUI.Collectibles[1].Percentage = collestible1.WorldPosition.x / (CurrentMap.EndPoint.x - CurrentMap.playerSpawnPoint.x);
                else
                    DistanceGUI.Collectibles[1].gameObject.SetActive(false);
                
                collestible1 = CurrentMap.Collectibles.Find(p => p.Name == UserData.SelectedField + "_Collectible3");

                if (collestible1 != null && !CurrentLevelState.Completed(MapRewardSettingEnum.Collectible3))
                    DistanceGUI.Collectibles[2].Percentage = collestible1.WorldPosition.x / (CurrentMap.EndPoint.x - CurrentMap.playerSpawnPoint.x);
                else
                    DistanceGUI.Collectibles[2].gameObject.SetActive(false);
            }
        }

        // Turns on key-code labels for both equipment slots and the attack and jump buttons.
        ControllGUI.Instance.Slot1.showKeyCode = true;
        ControllGUI.Instance.Slot2.showKeyCode = true;
        ControllGUI.Instance.AttackButton.showKeyCode = true;
        ControllGUI.Instance.JumpButton.showKeyCode = true;

        guiInitialized = true;
    }

    /// <summary>
    /// The static reset runs before LoadMap so nothing from the previous level remains, and SetGUI
    /// needs the map and state that LoadMap sets. The HUD alpha stays at 0 until OnGameStart fades
    /// it in. OnLevelInitEnded runs in the same frame without waiting for the item-damage or intro
    /// screens.
    /// </summary>
    public override void Start()
    {
        ResetStaticVariables();
        base.Start();

        LoadMap();

        SetGUI();

        IngameGUI.SetAlphaAll(0);

        // UpdateGUI first runs after one second and then repeats every second.
        InvokeRepeating("UpdateGUI", 1f, 1f);
        ItemDamagedGUI.Show(() => { Invoke("StartIntroPaper", 1); });
        OnLevelInitEnded();
    }

    /// <summary>
    /// Places the player 3 units right of the last checkpoint both before and after the activator
    /// restarts it, then restores the pegasus state saved at that checkpoint.
    /// </summary>
    public static void RestartOnLastCheckPoint()
    {
        Player.Instance.OnLand();
        Player.SetPosition(CurrentMap.Activator.LastCheckPointPos.AddX(3), true);
        CurrentMap.Activator.RestartLastCheckpoint();
        Player.SetPosition(CurrentMap.Activator.LastCheckPointPos.AddX(3), true);
        Player.SwitchPegasus(CurrentMap.Activator.LastCheckPointPlayerState);
        Instance.PrepareToStart();
    }

    /// <summary>
    /// Same sequence as the checkpoint restart, but from the spawn point and always in the running
    /// state.
    /// </summary>
    public static void RestartOnMapBegin()
    {
        Player.Instance.OnLand();
        Player.SetPosition(CurrentMap.PlayerSpawnPoint, true);
        CurrentMap.Activator.RestartBegin();
        Player.SetPosition(CurrentMap.PlayerSpawnPoint, true);
        Player.SwitchPegasus(CategoryType.Player_Running);
        Instance.PrepareToStart();
    }

    /// <summary>
    /// Clears GameStarted and WaitForStartAnimToFinish so the next attack press goes through
    /// StartGame again, pulses the attack button as a prompt and clears both buttons' pressed
    /// state.
    /// </summary>
    public void PrepareToStart()
    {
        ControllGUI.Instance.PulseAttack();
        GameStarted = false;
        WaitForStartAnimToFinish = false;
        Instance.LevelReset();
        MainCamera.Instance.CenterPlayer();
        ControllGUI.Instance.AttackButton.Clear();
        ControllGUI.Instance.JumpButton.Clear();
        WaterBase.RemoveTemporaryWaterFollows();
    }

    private void OnJumpStarted()
    {
        ControllGUI.Instance.JumpButton.Button.interactable = false;
    }

    private void OnAttackStarted()
    {
        ControllGUI.Instance.AttackButton.Button.interactable = false;
    }

    private void OnAttackFinished()
    {
        ControllGUI.Instance.AttackButton.Button.interactable = true;
    }

    private void OnJumpFinished(float velocity, bool forceLand)
    {
        ControllGUI.Instance.JumpButton.Button.interactable = true;
    }

    public static void ResetStaticVariables()
    {
        CurrentLevelStat = null;
        CurrentLevelState = null;
        CurrentEnemiesKilledSaved = 0;
        CurrentEnemiesKilled = 0;
        DistanceTravelled = 0;
        CurrentMap = null;
        CurrentMapGameObject = null;
        FlappyControl = false;
        MapPercentage = 0;
        GameStarted = false;
        WaitForStartAnimToFinish = false;
        InvertedControl = false;
        FirstStart = true;
        EligibleForSwiftWindAchievement = false;
    }

    /// <summary>
    /// Jump input is forwarded only after the start. When attack is not held, CancelAttack is
    /// called every frame. Equipment and pause use GetKeyDown, so they fire once per press.
    /// </summary>
    private void Update()
    {
        if (GameStarted)
            Player.OnJumpButton(JumpButton());

        if (FireButton())
            OnAttackButton();
        else OnNotAttackButton();

        if (LeftEquipmentButton())
            ControllGUI.Instance.Slot1.OnButtonDown();

        if (RightEquipmentButton())
            ControllGUI.Instance.Slot2.OnButtonDown();

        if (CancelEquipmentButton())
            ControllGUI.Instance.Timer.StopTimer();

        if (PauseButton())
            IngameGUI.Instance.OnPauseButton();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        CurrentMap = null;
    }

    /// <summary>
    /// Toggles the UI based on whether the stamina indicator renderer is enabled. If it is visible,
    /// the three canvases go to alpha 0 and the indicator is hidden; otherwise all are shown again.
    /// </summary>
    public static void HideAll()
    {
        if (Player.Instance.StaminaIndicator.GetComponent<MeshRenderer>().enabled)
        {
            ScreenSpaceCanvas.Instance.gameObject.CastOrGetOrAddComponent<CanvasGroup>().alpha = 0;
            OverlayCanvas.Instance.gameObject.CastOrGetOrAddComponent<CanvasGroup>().alpha = 0;
            WorldSpaceCanvasGUI.Instance.gameObject.CastOrGetOrAddComponent<CanvasGroup>().alpha = 0;
            Player.Instance.StaminaIndicator.GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            ScreenSpaceCanvas.Instance.gameObject.CastOrGetOrAddComponent<CanvasGroup>().alpha = 1;
            OverlayCanvas.Instance.gameObject.CastOrGetOrAddComponent<CanvasGroup>().alpha = 1;
            WorldSpaceCanvasGUI.Instance.gameObject.CastOrGetOrAddComponent<CanvasGroup>().alpha = 1;
            Player.Instance.StaminaIndicator.GetComponent<MeshRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// With infinityDuration, the item level's duration is set to -1 only while ChangeEquipment
    /// runs, and the saved value is written back afterwards.
    /// </summary>
    public static void CheatActivateItem(int ID, bool infinityDuration = true)
    {
        var item = Shop.PurchasedItem.New(Shop.Store.Equipments.Find(p => p.ID == ID)).ToJson().FromJsonString<Shop.PurchasedItem>();
        var duration = 0f;
        if (infinityDuration)
        {
            duration = item.CurrentLevel.Duration;
            item.CurrentLevel.Duration = -1;
        }
        Equipment.ChangeEquipment(EquipFrom.Cheat, item);

        if (infinityDuration)
        {
            item.CurrentLevel.Duration = duration;
        }
    }

    /// <summary>
    /// Update calls this every frame while attack is held, so before the start it calls StartGame
    /// repeatedly, and StartGame's guards keep that harmless.
    /// </summary>
    public static void OnAttackButton()
    {
        if (GameStarted)
        {
            Player.ApplyAttack();
        }
        else
        {
            if (!WaitForStartAnimToFinish)
            {
                Instance.StartGame();
            }
        }
    }

    public static void OnNotAttackButton()
    {
        Player.CancelAttack();
    }

    /// <summary>
    /// While the intro is open, a press only hides it, and only if it is visible and not in a
    /// transition. Once the intro is closed, a press starts the game.
    /// </summary>
    public void StartGame()
    {
        if (WaitForStartAnimToFinish || !CanStart)
            return;

        if (IntroGUI.Instance.IsOpen)
        {
            if (IntroGUI.Instance.Visible && !IntroGUI.Instance.Transforming)
                IntroGUI.Hide();
        }
        else
            OnGameStart();
    }

    /// <summary>
    /// WaitForStartAnimToFinish blocks further starts during the PlayerAnimation.InitTime delay
    /// before RunGame sets GameStarted.
    /// </summary>
    void OnGameStart()
    {
        ControllGUI.Instance.StopPulseAttack();

        WaitForStartAnimToFinish = true;
        LevelBecameToStart();
        IngameGUI.FadeInAll();

        Invoke("RunGame", PlayerAnimation.InitTime);
        MainCamera.Instance.CancelFocus();
        MainCamera.CameraMode = MainCamera.CameraModeEnum.Left;
        FirstStart = false;
    }

    /// <summary>
    /// The guard keeps a second invoke from raising LevelStart twice.
    /// </summary>
    public void RunGame()
    {
        if (GameStarted)
            return;

        GameStarted = true;
        LevelStart();
    }

    /// <summary>
    /// Setting InvertedControl swaps AttackKey and JumpKey, so FireButton and JumpButton read each
    /// other's bindings.
    /// </summary>
    public static void InvertsControl()
    {
        InvertedControl = true;
        ControllGUI.Instance.InvertControl(true);
    }

    public static void NormalizeControl()
    {
        InvertedControl = false;
        ControllGUI.Instance.OnInvertControlChanged();
    }

    /// <summary>
    /// When ControllGUI blocks attacking, this returns false even if a button is held. Otherwise
    /// the on-screen button or a held key (GetKey, true every held frame) counts.
    /// </summary>
    public bool FireButton()
    {
        if (!ControllGUI.CanPressAttackButton)
            return false;

        return ControllGUI.AttackButtonPressed || UnityEngine.Input.GetKey(UserData.GetKey(AttackKey));
    }

    bool JumpButton()
    {
        if (!ControllGUI.CanPressJumpButton)
            return false;
        return ControllGUI.JumpButtonPressed || UnityEngine.Input.GetKey(UserData.GetKey(JumpKey));
    }

    /// <summary>
    /// GetKeyDown is true only in the frame the key goes down.
    /// </summary>
    public bool LeftEquipmentButton()
    {
        return UnityEngine.Input.GetKeyDown(UserData.GetKey("leftslot"));
    }

    public bool RightEquipmentButton()
    {
        return UnityEngine.Input.GetKeyDown(UserData.GetKey("rightslot"));
    }

    public bool CancelEquipmentButton()
    {
        return UnityEngine.Input.GetKeyDown(UserData.GetKey("cancelequipment"));
    }

    public bool PauseButton()
    {
        return UnityEngine.Input.GetKeyDown(UserData.GetKey("pause"));
    }

    public bool MapSettingsButton()
    {
        return UnityEngine.Input.GetKeyDown(UserData.GetKey("mapsettings"));
    }

    public bool HideGUIButton()
    {
        return UnityEngine.Input.GetKeyDown(UserData.GetKey("hidegui"));
    }

    /// <summary>
    /// Skipped on boss and tutorial levels. For example, player x 110 with spawn 10 and end 210
    /// gives 0.55. A NaN from 0/0 is not passed to the distance bar.
    /// </summary>
    void UpdateGUI()
    {
        if (!CurrentMap.IsBossLevel && !CurrentMap.IsTutorialLevel)
        {
            MapPercentage = Player.Instance.cachedTransform.position.x / (CurrentMap.EndPoint.x - CurrentMap.playerSpawnPoint.x);
            if (!float.IsNaN(MapPercentage))
                DistanceGUI.BrisabexPercentage = MapPercentage;
        }
    }

    public static void AddCoin(int count)
    {
        int before = CurrentLevelStat.Coins;
        CurrentLevelStat.Coins += count;
        // Keeps the level's coins from going below minus the saved total. For example, TotalCoins
        // 50, level coins 10 and count -80 give -70, which clamps to -50, and a change of -60 is
        // reported.
        CurrentLevelStat.Coins = Mathf.Max(CurrentLevelStat.Coins, -UserData.TotalCoins);
        // The HUD's counter adds the change that was kept.
        Instance.OnCoinsChanged(CurrentLevelStat.Coins - before);
    }

    /// <summary>
    /// The fly-in runs only if the icon array exists, and it is started as a coroutine on the
    /// singleton.
    /// </summary>
    public static void Collected(CollectibleType iD, Vector3 vector3)
    {
        if (CollectiblesGUI.Instance.Icons != null)
            Instance.StartCoroutine(Instance.FlyCollectible(iD, vector3));
    }

    /// <summary>
    /// Waits one frame, switches the icon on and moves it to the given point. Each frame it lerps
    /// from its current position toward its HUD position with t rising by deltaTime/3, so it eases
    /// in and lands exactly on the HUD spot after about 3 seconds, when t reaches 1.
    /// </summary>
    IEnumerator FlyCollectible(CollectibleType id, Vector3 vector3)
    {
        yield return null;
        var pos = vector3;
        var sprite = CollectiblesGUI.Instance.Icons[(int)id];
        Transform spriteTransform = sprite.transform;
        var startPos = spriteTransform.position;
        sprite.IsOn = true;
        spriteTransform.position = pos;
        var t = 0f;
        while (t < 1f)
        {
            yield return null;
            t += Time.deltaTime / 3;
            pos = Vector3.Lerp(pos, startPos, t);
            spriteTransform.position = pos;
        }
    }

    public static void Defeat()
    {
        SceneManager.LoadLevel("LevelSelector", true);

    }

    public static void RestartCurrentLevel()
    {
        SceneManager.LoadLevel("Level1", false);
    }

    /// <summary>
    /// Refills lives to the equipment's life slots, resurrects the player with a new CauseOfDeath
    /// and counts the continue, which EndLevel reports as ContinueUsed.
    /// </summary>
    public static void Continue()
    {

        Player.CurrentLives = Equipment.LifeSlots;
        Player.Resurrect(new CauseOfDeath());
        CurrentLevelStat.ContinueUsed++;
    }

}
