// The level scene (Level1) as the host creates it: the knight with his controller, animation,
// glove and equipment, the camera that follows him, the HUD (from its prefab) and the level's
// control, which loads the selected level (UserData.SelectedField, UserData.SelectedLevel) on its
// Start. Art is absent: materials are blank and the clips are empty curves of a given length.
using System.Collections.Generic;
using RalroRo;
using UnityEngine;

namespace Host
{
    public static class LevelScene
    {
        public static void Build()
        {
            // The camera the level follows the knight with, under the holder that its shake moves; it
            // keeps its height over the ground, the platforms and the water.
            var cameraObject = new GameObject("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.SetParent(new GameObject("CameraHolder").transform, false);
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<MainCamera>().GroundCheck = Layers.GROUND_LAYERMASK | Layers.PLATFORM_LAYERMASK | Layers.WATER_LAYERMASK;

            BuildKnight();
            BuildBackground();

            // The HUD is a child of the screen canvas, as its prefab is when the scene holds it.
            Object.Instantiate(Resources.Load("GUI/IngameGUI"));

            new GameObject("GameControl").AddComponent<GameControl>();
        }

        /// <summary>
        /// The level's background: layers that the pointer (or the device's tilt) moves through the
        /// parallax mover, each by its distance. The parallax camera (ParallaxCamera), which sets the
        /// main camera's position about where it started, is the main menu's: here the camera
        /// follows the knight.
        /// </summary>
        static void BuildBackground()
        {
            var background = new GameObject("Background");
            background.AddComponent<ParallaxMover>().AutoReposition = true;
            float[] distances = { 0.5f, 1f, 2f };
            for (int i = 0; i < distances.Length; i++)
            {
                GameObject layer = Child(background, "Layer" + i);
                layer.transform.localPosition = new Vector3(0f, 0f, 200f * (i + 1));
                layer.AddComponent<SpriteRenderer>();
                var follower = layer.AddComponent<ParallaxMoverFollower>();
                follower.distanceX = follower.distanceY = distances[i];
            }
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

        static void BuildKnight()
        {
            var knight = new GameObject("Player");
            knight.layer = Layers.PLAYER_LAYER;
            knight.tag = "Player";
            var body = knight.AddComponent<Rigidbody2D>();
            // His origin is half a unit below the ground he stands on (where SetPosition puts him).
            // His body on his horse, from his feet up: a trigger, what the level's triggers meet (the
            // level's end looks for the knight himself on it).
            var bodyCollider = knight.AddComponent<BoxCollider2D>();
            bodyCollider.isTrigger = true;
            bodyCollider.size = new Vector2(1f, 2.5f);
            bodyCollider.offset = new Vector2(0f, 1.75f);
            var controller = knight.AddComponent<Controller2D>();

            // The horse's hooves: the solid circle he stands, lands and hits with, its bottom on the
            // ground, so that the controller's ground probe (the circle 0.2 lower) finds the ground.
            GameObject ground = Child(knight, "GroundCollider", Layers.PLAYER_LAYER);
            ground.transform.localPosition = new Vector3(0f, 1f, 0f);
            ground.AddComponent<CircleCollider2D>().radius = 0.5f;
            var groundCollider = ground.AddComponent<Controller2DCollisionHelper>();
            groundCollider.controller = controller;
            controller.GroundCollider = groundCollider;
            controller.FallGravity = 2;
            // The contact angle is the direction from the knight to the contact: below him (270)
            // his feet, above him (90) his head, anything else his body.
            controller.GroundLeftAngle = 225;
            controller.GroundRightAngle = 315;
            controller.HeadHitBoxAngleLeft = 45;
            controller.HeadHitBoxAngleRight = 135;

            var player = knight.AddComponent<Player>();
            player.PlayerRigidbody = body;
            player.characterController2D = controller;
            player.JumpForceX = 0;
            player.JumpForceY = 10;
            player.Indicator = Child(knight, "Indicator");
            player.IndicatorParticle = Particles(knight, "IndicatorParticle");
            player.FallParticle = Particles(knight, "FallParticle");
            player.TantrumEye = Child(knight, "TantrumEye").AddComponent<SpriteRenderer>();
            player.RebirthRay = Child(knight, "RebirthRay");
            player.RebirthEmitter = Child(knight, "RebirthEmitter").AddComponent<ParticleEmitter>();
            player.Basematerial = new Material();
            player.Ghostmaterial = new Material();
            var mesh = Child(knight, "KnightMesh").AddComponent<MeshRenderer>();
            mesh.sharedMaterial = player.Basematerial;
            player.PlayerMesh = mesh;
            player.MudSystems = ParticleList(knight, "Mud", 8);
            player.DeathParticleSystems = ParticleList(knight, "Death", 12);

            var helmetObject = Child(knight, "Helmet");
            var helmet = helmetObject.AddComponent<PlayerHelmet>();
            helmet.BaseMaterial = new Material();
            helmet.GhostMaterial = new Material();
            helmet.HelmetMesh = helmetObject.AddComponent<MeshRenderer>();
            helmet.HelmetMesh.sharedMaterial = helmet.BaseMaterial;
            player.Helmet = helmet;

            var stamina = Child(knight, "StaminaIndicator");
            stamina.AddComponent<MeshRenderer>();
            var staminaIndicator = stamina.AddComponent<StaminaIndicator>();
            staminaIndicator.Fill = Child(stamina, "Fill").transform;
            player.StaminaIndicator = staminaIndicator;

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
            player.PlayerRoot = root.transform;
            player.KnightPhysicsRoot = knightRoot.transform;
            player.KnightHeadNode = head.transform;
            player.HorsePhysicsRoot = horseRoot.transform;

            // The knight's and the wings' clips.
            GameObject model = Child(knight, "Model");
            AddAnimation(model, 1f, PlayerAnimation.PlayerDefaultRunAnimation, PlayerAnimation.PlayerMadRunAnimation, "jump", "fly_up", "fly_down", "land",
                "idle_start", "pegasus_flap", "pegasus_fly", "attack_dynamic", "PlayerIdle", "deadwater", "deadlava", "deadfire", "deadrolling", "deadmud", "deadfall");
            var playerAnimation = model.AddComponent<PlayerAnimation>();
            GameObject wings = Child(model, "Wings");
            playerAnimation.WingAnimation = AddAnimation(wings, 0.5f, "wings_flapp", "wings_on", "wings_fly", "wings_off");
            wings.SetActive(false);

            // The glove's reach: the circle its code reads (Glove.CalculateRayCastPosition), ahead of
            // the horse at its height, so that an attack meets what comes before it touches him.
            GameObject gloveObject = Child(knight, "Glove", Layers.GLOVE_LAYER);
            var reach = gloveObject.AddComponent<CircleCollider2D>();
            reach.isTrigger = true;
            reach.offset = new Vector2(1.5f, 1.25f);
            reach.radius = 1f;
            var glove = gloveObject.AddComponent<Glove>();
            glove.Sprite = Child(gloveObject, "Sprite").AddComponent<SpriteRenderer>();
            // The glove hits what is ahead of the knight, above or below his lance.
            glove.ValidZoneBottom = -90;
            glove.ValidZoneTop = 90;
            glove.Particle = Particles(gloveObject, "Particle");
            glove.Sprites = new[] { BlankSprite(), BlankSprite(), BlankSprite() };

            GameObject equipmentObject = Child(knight, "Equipment");
            var equipment = equipmentObject.AddComponent<Equipment>();
            GameObject shield = Child(equipmentObject, "Shield");
            equipment.Shield = shield.AddComponent<Shield>();
            equipment.Shield.cachedParticleSystem = Particles(shield, "ShieldParticles");
            GameObject megasus = Child(equipmentObject, "Megasus");
            equipment.Megasus = megasus.AddComponent<Megasus>();
            equipment.Megasus.cachedParticleSystem = Particles(megasus, "MegasusParticles");

            // The coin circles meet coins only, each a body of its own that moves with him (a coin
            // that a circle touches is not yet touched by him).
            GameObject magnet = Child(knight, "CoinMagnet", Layers.COLLECTIBLE_LAYER);
            magnet.AddComponent<Rigidbody2D>().isKinematic = true;
            magnet.AddComponent<CircleCollider2D>();
            magnet.AddComponent<CoinMagnet>();
            GameObject antiMagnet = Child(knight, "AntiCoinMagnet", Layers.COLLECTIBLE_LAYER);
            antiMagnet.AddComponent<Rigidbody2D>().isKinematic = true;
            antiMagnet.AddComponent<CircleCollider2D>();
            antiMagnet.AddComponent<AntiCoinMagnet>();

            Child(knight, "HorseEye").AddComponent<HorseEye>();
            Child(knight, "PegasusTransformEffect").AddComponent<PegasusTransformEffect>();
        }

        static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        }
    }
}
