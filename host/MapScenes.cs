// The scenes between the main menu and a level as the host creates them: the world map
// (PlayMenu), a field's level selector, and the shop (MarketMenu). Of the fields, the world map and
// the level selector hold the Kingdom, the one field whose levels there are data for.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class MapScenes
    {
        /// <summary>
        /// The world map: its camera that zooms in on a chosen field, the map, the Kingdom's field
        /// (open from the start, a click on it picks it) and the back button to the main menu.
        /// </summary>
        public static void PlayMenu()
        {
            Camera camera = Scenes.Camera();
            camera.orthographicSize = 10;
            camera.transform.position = new Vector3(0, 0, -10);
            camera.gameObject.AddComponent<WorldMapCamera>().KeepDistance = new Vector3(0, 0, 10);

            var map = new GameObject("WorldMap").AddComponent<WorldMap>();
            WorldMapElement kingdom = Field(map.transform, FieldTypes.Kingdom);
            kingdom.visible = true;

            Transform canvas = Scenes.Canvas("Canvas", null);
            Scenes.Button("BackButton", canvas, map.OnBackButton);
        }

        /// <summary>
        /// A field on the world map with its star panel and big lock; the object takes the click
        /// (a button calling OnClick, as the scene wires it).
        /// </summary>
        static WorldMapElement Field(Transform map, FieldTypes field)
        {
            var go = new GameObject(field.ToString());
            go.transform.SetParent(map, false);
            go.AddComponent<SpriteRenderer>();
            var element = go.AddComponent<WorldMapElement>();
            element.Field = field;
            element.LevelName = "LevelSelector";
            element.ObjectsToHide = new GameObject[0];
            element.Animations = new Animation[0];
            go.AddComponent<Button>().onClick.AddListener(element.OnClick);

            Transform canvas = Scenes.Canvas("GUI", go.transform);
            element.GUI = canvas.gameObject.AddComponent<WorldMapElementGUI>();
            element.GUI.Lock = Scenes.Ui<Image>("Lock", canvas);
            element.GUI.Lock.enabled = false;
            element.GUI.Label = Scenes.Ui<Text>("Label", canvas);
            element.GUI.StarsGUI = Scenes.Ui<WorldMapStarGUI>("Stars", canvas);
            Transform stars = element.GUI.StarsGUI.transform;
            element.GUI.StarsGUI.Panel = Scenes.Ui<Image>("Panel", stars);
            element.GUI.StarsGUI.Lock = Scenes.Ui<Image>("Lock", stars);
            element.GUI.StarsGUI.Star = Scenes.Ui<Image>("Star", stars);
            element.GUI.StarsGUI.Text = Scenes.Ui<Text>("Text", stars);
            return element;
        }

        /// <summary>
        /// The level selector of the field chosen on the world map: the world map's camera (it zooms
        /// in on a chosen level), and on its canvas the selector, which puts the field's levels
        /// (their prefab) under itself, with the back button and the shop's door.
        /// </summary>
        public static void LevelSelector()
        {
            Camera camera = Scenes.Camera();
            camera.transform.position = new Vector3(0, 0, -10);
            camera.gameObject.AddComponent<WorldMapCamera>();

            Transform canvas = Scenes.Canvas("Canvas", null);
            var panel = Scenes.Ui<RectTransform>("LevelSelector", canvas);
            panel.gameObject.SetActive(false);
            var selector = panel.gameObject.AddComponent<global::LevelSelector>();
            selector.TitleText = Scenes.Ui<Text>("Title", panel);
            selector.Fieldpaths = new[] { new RalroRoBundleMonoObjectRef { GUID = "LevelSelector/" + FieldTypes.Kingdom } };
            var buttons = Scenes.Ui<HerpElement>("Buttons", panel);
            Scenes.Button("BackButton", buttons.transform, selector.OnBackButton);
            Scenes.Button("Shop", buttons.transform, selector.OnShopButton);
            panel.gameObject.SetActive(true);
        }

        /// <summary>
        /// The shop: its backdrop (a background per field, of which the one the player came from
        /// shows) and its first screen (from its prefab), whose tabs open the others.
        /// </summary>
        public static void MarketMenu()
        {
            Scenes.Camera();
            var background = new GameObject("ShopBackground").AddComponent<ShopBackground>();
            Array fields = Enum.GetValues(typeof(FieldTypes));
            background.Backgrounds = new GameObject[fields.Length];
            foreach (FieldTypes field in fields)
            {
                var go = new GameObject(field.ToString(), typeof(SpriteRenderer));
                go.transform.SetParent(background.transform, false);
                background.Backgrounds[(int)field] = go;
            }

            UnityEngine.Object.Instantiate(Resources.Load("GUI/ShopPanels/Base"));
        }
    }
}
