using System;
using System.Collections.Generic;
using RalroRo;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// The level scene as the host builds it (the knight with his controller, animation, glove and
    /// equipment, the level's camera and control, and the HUD from its prefab), with its parts at
    /// hand; GameControl loads the selected level on its Start.
    /// </summary>
    public sealed class LevelScene
    {
        public Player Player;
        public Controller2D Controller;
        public Controller2DCollisionHelper GroundCollider;
        public GameControl Control;
        public Equipment Equipment;
        public Shield Shield;
        public CoinMagnet Magnet;
        public AntiCoinMagnet AntiMagnet;
        public Glove Glove;
        public GameObject Hud;

        /// <summary>
        /// Errors and exceptions the game logged since the scene was built.
        /// </summary>
        public readonly List<string> Errors = new List<string>();

        public void AssertNoErrors()
        {
            Xunit.Assert.True(Errors.Count == 0, string.Join("\n---\n", Errors));
        }

        /// <summary>
        /// Loads the scene of the selected level (UserData.SelectedField, UserData.SelectedLevel) as the
        /// engine does, with its objects awake only once all are there, and runs it for some frames:
        /// after this GameControl has loaded the map. The other scenes load empty.
        /// </summary>
        public static LevelScene Load(int frames = 3)
        {
            var scene = new LevelScene();
            global::Host.ProjectSettings.Apply();
            PlayerLoop.SetBuildScenes(BuildSettings.Scenes);
            foreach (string name in BuildSettings.Scenes)
                PlayerLoop.RegisterScene(name, () => { });
            PlayerLoop.RegisterScene("Level1", scene.Build);
            Application.LoadLevel("Level1");
            PlayerLoop.RunFrames(frames);
            return scene;
        }

        /// <summary>
        /// Waits for the intro paper, then presses attack as the player would to close it and to
        /// start the run, and waits until the knight runs.
        /// </summary>
        public void StartRun()
        {
            Xunit.Assert.True(PlayerLoop.RunUntil(() => IntroGUI.Initialized && IntroGUI.Instance.Visible && !IntroGUI.Instance.Transforming, 600), "the intro paper did not open\n" + string.Join("\n---\n", Errors));
            Press(ControllGUI.Instance.OnAttackButtonDown, ControllGUI.Instance.OnAttackButtonUp);
            Xunit.Assert.True(PlayerLoop.RunUntil(() => !IntroGUI.Instance.IsOpen, 600), "the intro paper did not close\n" + string.Join("\n---\n", Errors));
            Press(ControllGUI.Instance.OnAttackButtonDown, ControllGUI.Instance.OnAttackButtonUp);
            Xunit.Assert.True(PlayerLoop.RunUntil(() => GameControl.GameStarted, 600), "the run did not start\n" + string.Join("\n---\n", Errors));
        }

        /// <summary>
        /// Runs frames until the condition holds; fails with what the game logged when it does not.
        /// </summary>
        public void Until(Func<bool> condition, int frames, string what)
        {
            Xunit.Assert.True(PlayerLoop.RunUntil(condition, frames), what + "\n" + string.Join("\n---\n", Errors));
        }

        /// <summary>
        /// After a respawn the level waits, as at its start, for attack to be pressed.
        /// </summary>
        public bool StartAgain()
        {
            Press(ControllGUI.Instance.OnAttackButtonDown, ControllGUI.Instance.OnAttackButtonUp);
            return PlayerLoop.RunUntil(() => GameControl.GameStarted, 600);
        }

        /// <summary>
        /// After a death with lives left: the knight comes back and the run goes on.
        /// </summary>
        public bool Respawned()
        {
            return PlayerLoop.RunUntil(() => Player.isAlive, 600) && StartAgain();
        }

        /// <summary>
        /// The first object of the type that the level's activator has spawned.
        /// </summary>
        public T Spawned<T>() where T : Component
        {
            T found = null;
            Xunit.Assert.True(PlayerLoop.RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null, 120), "no " + typeof(T).Name + " in the level");
            return found;
        }

        /// <summary>
        /// Places an element on the map ahead of the knight as the level's activator does: the
        /// prefab spawned, reset with its element and come into view.
        /// </summary>
        public T Place<T>(string prefab, ElemType type, float ahead, Action<TileMapElement> setup = null) where T : TileMapPoolBehaviourBase
        {
            var element = new TileMapElement
            {
                Name = System.IO.Path.GetFileName(prefab),
                GUID = prefab,
                Type = type,
                UUID = Guid.NewGuid().ToString("N"),
                WorldPosition = Player.transform.position + new Vector3(ahead, 0, 0),
                WorldRotation = Quaternion.identity,
                WorldScale = Vector3.one
            };
            if (setup != null)
                setup(element);
            TileMapElementObject spawned = TileMapPool.SpawnObject(element, Vector3.zero);
            TileMapPool.ResetElement(spawned.RalroRo, element);
            spawned.RalroRo.SetVisible();
            return (T)spawned.RalroRo;
        }

        /// <summary>
        /// The knight's collider, on his body: what touches a trigger when he runs into it.
        /// </summary>
        public Collider2D KnightCollider
        {
            get { return GroundCollider.GetComponent<Collider2D>(); }
        }

        /// <summary>
        /// A press of a button of the HUD held for a few frames.
        /// </summary>
        public static void Press(Action down, Action up, int frames = 3)
        {
            down();
            PlayerLoop.RunFrames(frames);
            up();
            PlayerLoop.RunFrames(1);
        }

        void Build()
        {
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
                    Errors.Add(condition + "\n" + stackTrace);
            };

            // The scene's objects as the host builds them.
            global::Host.LevelScene.Build();
            Player = UnityEngine.Object.FindObjectOfType<Player>();
            Controller = Player.characterController2D;
            GroundCollider = Controller.GroundCollider;
            Control = UnityEngine.Object.FindObjectOfType<GameControl>();
            Equipment = Player.GetComponentInChildren<Equipment>();
            Shield = Equipment.Shield;
            Magnet = Player.GetComponentInChildren<CoinMagnet>();
            AntiMagnet = Player.GetComponentInChildren<AntiCoinMagnet>();
            Glove = Player.GetComponentInChildren<Glove>();
            Hud = UnityEngine.Object.FindObjectOfType<IngameGUI>().gameObject;
        }

        /// <summary>
        /// Sends the message to the knight's ground circle as the physics engine would: a contact
        /// with the collider, on the side of the knight given by the direction from him to it.
        /// </summary>
        public void Touch(Collider2D other, Vector2 direction)
        {
            // The surface normal at the contact points from the other object to the knight.
            var contact = new ContactPoint2D((Vector2)Player.transform.position + direction, -direction);
            GroundCollider.SendMessage("OnCollisionEnter2D", new Collision2D(other, Vector2.zero, contact));
        }
    }
}
