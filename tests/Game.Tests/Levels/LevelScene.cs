using RalroRo;
using UnityEngine;

namespace Game.Tests.Levels
{
    /// <summary>
    /// The objects of the level scene that a map and its elements reach while a level is played: the
    /// camera, the game control, the knight (its movement parts, without a rig), the weather, and
    /// the in-game interface's holders. The components whose Start runs the whole level are left
    /// disabled; a test calls the game's own methods in their place.
    /// </summary>
    public sealed class LevelScene
    {
        public GameObject Root;
        public GameControl Control;
        public Player Player;
        public MainCamera Camera;
        public Collider2D PlayerCollider;

        /// <summary>
        /// Moves the knight to x (on the ground line) and runs a frame, so the map activates around
        /// it.
        /// </summary>
        public void MoveTo(float x)
        {
            Player.SetPosition(new Vector3(x, 1, 0));
            PlayerLoop.RunFrame();
        }

        public static LevelScene Build()
        {
            var scene = new LevelScene();
            scene.Root = new GameObject("Level1");
            scene.Root.SetActive(false);

            var camera = Child(scene.Root, "Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -45);
            camera.AddComponent<Camera>();
            scene.Camera = camera.AddComponent<MainCamera>();
            scene.Camera.enabled = false;

            var control = Child(scene.Root, "GameControl");
            scene.Control = control.AddComponent<GameControl>();
            scene.Control.enabled = false;

            var player = Child(scene.Root, "Player");
            var body = player.AddComponent<Rigidbody2D>();
            scene.PlayerCollider = player.AddComponent<BoxCollider2D>();
            var controller = player.AddComponent<Controller2D>();
            controller.enabled = false;
            var ground = Child(player, "GroundCollider");
            ground.AddComponent<CircleCollider2D>();
            controller.GroundCollider = ground.AddComponent<Controller2DCollisionHelper>();
            scene.Player = player.AddComponent<Player>();
            scene.Player.enabled = false;
            scene.Player.PlayerRigidbody = body;
            scene.Player.characterController2D = controller;
            scene.Player.PlayerRoot = Child(player, "Root").transform;
            scene.Player.Indicator = Child(player, "Indicator");

            var gui = Child(scene.Root, "Canvas");
            var ingame = Child(gui, "IngameGUI");
            ingame.AddComponent<IngameGUI>().enabled = false;
            Child(gui, "Achievement").AddComponent<AchievementsGUI>().enabled = false;
            var coins = Child(scene.Root, "FlyingCoinPackManager");
            coins.AddComponent<FlyingCoinPackManager>().enabled = false;

            var weather = (GameObject)Object.Instantiate(Resources.Load("TileMapWeather"));
            weather.transform.SetParent(scene.Root.transform, false);

            scene.Root.SetActive(true);
            return scene;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
