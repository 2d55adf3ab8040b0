using System;
using System.Collections.Generic;
using RalroRo;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.InLevel
{
    /// <summary>
    /// Builds the root objects of a level scene as the game's code expects to find them: the knight
    /// with his controller, animation, glove and equipment, the level's camera and control, and the
    /// HUD (from its prefab), then lets GameControl load the selected level on its Start.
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
        /// A clip of the given length, so that an Animation has something to play.
        /// </summary>
        public static AnimationClip Clip(float length)
        {
            var clip = new AnimationClip();
            clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0, 0), new Keyframe(length, 0)));
            return clip;
        }

        public static Animation AddAnimation(GameObject go, float length, params string[] clips)
        {
            var animation = go.AddComponent<Animation>();
            foreach (string name in clips)
                animation.AddClip(Clip(length), name);
            return animation;
        }

        static GameObject Child(GameObject parent, string name, int layer = 0)
        {
            var go = new GameObject(name);
            go.layer = layer;
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static ParticleSystem Particles(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<MeshRenderer>();
            return go.AddComponent<ParticleSystem>();
        }

        static ParticleSystemList ParticleList(GameObject parent, string name, int count)
        {
            var list = new ParticleSystemList { List = new List<ParticleSystem>() };
            for (int i = 0; i < count; i++)
                list.List.Add(Particles(parent, name + i));
            return list;
        }

        /// <summary>
        /// Loads the scene of the selected level (UserData.SelectedField, UserData.SelectedLevel) as the
        /// engine does, with its objects awake only once all are there, and runs it for some frames:
        /// after this GameControl has loaded the map. The other scenes load empty.
        /// </summary>
        public static LevelScene Load(int frames = 3)
        {
            var scene = new LevelScene();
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
        /// The shield pickup of the shop's catalogue has only the shield's looks (its skill on
        /// activation); this gives it, as catalogue data would, the passive skill that protects the
        /// knight from every object while it is on.
        /// </summary>
        public static void GiveTheShieldItsProtection()
        {
            if (SkillsSettings.Instance.Skills.Exists(k => k.Name == "ShieldProtection"))
                return;
            var skill = new Skill { Name = "ShieldProtection" };
            skill.Properties.Add(new SkillProperty
            {
                Name = "ShieldProtection",
                Activation = SkillProperty.ActivationEnum.Passive,
                Action = "Protects",
                Category = CategoryType.Object,
                Glove = GloveType.None
            });
            SkillsSettings.Instance.Skills.Add(skill);
            Shop.Store.Equipments.Find(i => i.ID == 71).GetLevel(0).SkillInfos.Add(new SkillInfo { SkillName = "ShieldProtection" });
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
            // The camera the level follows the knight with.
            var cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<MainCamera>();

            // The stamina's speeds come from the knight's gear; the shop's catalogue holds no item
            // with them yet, so the knight wears them here.
            if (Equipment.Skills.Find(p => p.Action == "RechargeSpeed") == null)
                Equipment.Skills.Add(new SkillProperty { Name = "RechargeSpeed", Activation = SkillProperty.ActivationEnum.Passive, Action = "RechargeSpeed", Radius = 2 });
            if (Equipment.Skills.Find(p => p.Action == "ChargeDuration") == null)
                Equipment.Skills.Add(new SkillProperty { Name = "ChargeDuration", Activation = SkillProperty.ActivationEnum.Passive, Action = "ChargeDuration", Radius = 3 });

            BuildKnight();

            // The HUD is a child of the screen canvas, as its prefab is when the scene holds it.
            Hud = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GUI/IngameGUI"));

            var control = new GameObject("GameControl");
            Control = control.AddComponent<GameControl>();
        }

        void BuildKnight()
        {
            var knight = new GameObject("Player");
            knight.layer = 8;
            knight.tag = "Player";
            var body = knight.AddComponent<Rigidbody2D>();
            Controller = knight.AddComponent<Controller2D>();

            GameObject ground = Child(knight, "GroundCollider", 8);
            ground.AddComponent<CircleCollider2D>().radius = 0.5f;
            GroundCollider = ground.AddComponent<Controller2DCollisionHelper>();
            GroundCollider.controller = Controller;
            Controller.GroundCollider = GroundCollider;
            Controller.FallGravity = 2;
            // The contact angle is the direction from the knight to the contact: below him (270)
            // his feet, above him (90) his head, anything else his body.
            Controller.GroundLeftAngle = 225;
            Controller.GroundRightAngle = 315;
            Controller.HeadHitBoxAngleLeft = 45;
            Controller.HeadHitBoxAngleRight = 135;

            Player = knight.AddComponent<Player>();
            Player.PlayerRigidbody = body;
            Player.characterController2D = Controller;
            Player.JumpForceX = 0;
            Player.JumpForceY = 10;
            Player.Indicator = Child(knight, "Indicator");
            Player.IndicatorParticle = Particles(knight, "IndicatorParticle");
            Player.FallParticle = Particles(knight, "FallParticle");
            Player.TantrumEye = Child(knight, "TantrumEye").AddComponent<SpriteRenderer>();
            Player.RebirthRay = Child(knight, "RebirthRay");
            Player.RebirthEmitter = Child(knight, "RebirthEmitter").AddComponent<ParticleEmitter>();
            Player.Basematerial = new Material();
            Player.Ghostmaterial = new Material();
            var mesh = Child(knight, "KnightMesh").AddComponent<MeshRenderer>();
            mesh.sharedMaterial = Player.Basematerial;
            Player.PlayerMesh = mesh;
            Player.MudSystems = ParticleList(knight, "Mud", 8);
            Player.DeathParticleSystems = ParticleList(knight, "Death", 12);

            var helmetObject = Child(knight, "Helmet");
            var helmet = helmetObject.AddComponent<PlayerHelmet>();
            helmet.BaseMaterial = new Material();
            helmet.GhostMaterial = new Material();
            helmet.HelmetMesh = helmetObject.AddComponent<MeshRenderer>();
            helmet.HelmetMesh.sharedMaterial = helmet.BaseMaterial;
            Player.Helmet = helmet;

            var stamina = Child(knight, "StaminaIndicator");
            stamina.AddComponent<MeshRenderer>();
            var staminaIndicator = stamina.AddComponent<StaminaIndicator>();
            staminaIndicator.Fill = Child(stamina, "Fill").transform;
            Player.StaminaIndicator = staminaIndicator;

            // The ragdoll: the knight and the horse, each part with the component the knight switches.
            GameObject root = Child(knight, "PlayerRoot");
            GameObject knightRoot = Child(root, "KnightPhysicsRoot", 21);
            knightRoot.AddComponent<Rigidbody2D>();
            knightRoot.AddComponent<PlayerRagdollComponent>();
            GameObject head = Child(knightRoot, "KnightHead", 21);
            head.AddComponent<Rigidbody2D>();
            head.AddComponent<PlayerRagdollComponent>();
            GameObject horseRoot = Child(root, "HorsePhysicsRoot", 23);
            horseRoot.AddComponent<Rigidbody2D>();
            horseRoot.AddComponent<CircleCollider2D>();
            horseRoot.AddComponent<PlayerRagdollComponent>();
            Player.PlayerRoot = root.transform;
            Player.KnightPhysicsRoot = knightRoot.transform;
            Player.KnightHeadNode = head.transform;
            Player.HorsePhysicsRoot = horseRoot.transform;

            // The knight's and the wings' clips.
            GameObject model = Child(knight, "Model");
            AddAnimation(model, 1f, PlayerAnimation.PlayerDefaultRunAnimation, PlayerAnimation.PlayerMadRunAnimation, "jump", "fly_up", "fly_down", "land",
                "idle_start", "pegasus_flap", "pegasus_fly", "attack_dynamic", "PlayerIdle", "deadwater", "deadlava", "deadfire", "deadrolling", "deadmud", "deadfall");
            var playerAnimation = model.AddComponent<PlayerAnimation>();
            GameObject wings = Child(model, "Wings");
            playerAnimation.WingAnimation = AddAnimation(wings, 0.5f, "wings_flapp", "wings_on", "wings_fly", "wings_off");
            wings.SetActive(false);

            GameObject glove = Child(knight, "Glove");
            glove.AddComponent<BoxCollider2D>().isTrigger = true;
            Glove = glove.AddComponent<Glove>();
            Glove.Sprite = Child(glove, "Sprite").AddComponent<SpriteRenderer>();
            // The glove hits what is ahead of the knight, above or below his lance.
            Glove.ValidZoneBottom = -90;
            Glove.ValidZoneTop = 90;
            Glove.Particle = Particles(glove, "Particle");
            Glove.Sprites = new[] { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) };

            GameObject equipment = Child(knight, "Equipment");
            Equipment = equipment.AddComponent<Equipment>();
            GameObject shield = Child(equipment, "Shield");
            Shield = shield.AddComponent<Shield>();
            Shield.cachedParticleSystem = Particles(shield, "ShieldParticles");
            Equipment.Shield = Shield;
            GameObject megasus = Child(equipment, "Megasus");
            Equipment.Megasus = megasus.AddComponent<Megasus>();
            Equipment.Megasus.cachedParticleSystem = Particles(megasus, "MegasusParticles");

            GameObject magnet = Child(knight, "CoinMagnet");
            magnet.AddComponent<CircleCollider2D>();
            Magnet = magnet.AddComponent<CoinMagnet>();
            GameObject antiMagnet = Child(knight, "AntiCoinMagnet");
            antiMagnet.AddComponent<CircleCollider2D>();
            AntiMagnet = antiMagnet.AddComponent<AntiCoinMagnet>();

            Child(knight, "HorseEye").AddComponent<HorseEye>();
            Child(knight, "PegasusTransformEffect").AddComponent<PegasusTransformEffect>();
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
