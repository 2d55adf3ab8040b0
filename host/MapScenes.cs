// The scenes between the main menu and a level as the host creates them: the world map
// (PlayMenu), a field's level selector, and the shop (MarketMenu). The world map and the level
// selector hold the fields of Levels.json.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class MapScenes
    {
        /// <summary>
        /// The world map: its camera that zooms in on a chosen field, the map, a field for each section
        /// of Levels.json (the Kingdom open from the start; each later one opens once the field before it
        /// is finished and 16 stars for each field before it are earned, or is bought with tokens; a
        /// click on an open one picks it) and the back button to the main menu.
        /// </summary>
        public static void PlayMenu()
        {
            Camera camera = Scenes.Camera();
            camera.orthographicSize = 10;
            camera.transform.position = new Vector3(0, 0, -10);
            camera.gameObject.AddComponent<WorldMapCamera>().KeepDistance = new Vector3(0, 0, 10);

            var map = new GameObject("WorldMap").AddComponent<WorldMap>();
            List<Section> sections = Levels.Instance.Sections;
            for (int i = 0; i < sections.Count; i++)
            {
                WorldMapElement element = Field(map.transform, sections[i].Field);
                element.transform.localPosition = new Vector3(4 * i, 0, 0);
                element.visible = i == 0;
                element.RequireField = sections[Math.Max(i - 1, 0)].Field;
                element.StarsNeeded = 16 * i;
            }

            Transform canvas = Scenes.Canvas("Canvas", null);
            Scenes.Button("BackButton", canvas, map.OnBackButton);
        }

        /// <summary>
        /// A field on the world map with its name, star panel and big lock; the object takes the click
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
            element.GUI.Label.text = LanguageManager.Get("field_" + field.ToString().ToLower() + "_name");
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
        /// in on a chosen level, and its canvas is drawn by it), and on its canvas the selector, which
        /// puts the field's levels (their prefab; the list is indexed by FieldTypes, as the sections
        /// of Levels.json are ordered) under itself, with the back button and the shop's door.
        /// </summary>
        public static void LevelSelector()
        {
            Camera camera = Scenes.Camera();
            camera.transform.position = new Vector3(0, 0, -10);
            camera.gameObject.AddComponent<WorldMapCamera>();

            Transform canvas = Scenes.Canvas("Canvas", null);
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            canvas.GetComponent<Canvas>().worldCamera = camera;
            var panel = Scenes.Ui<RectTransform>("LevelSelector", canvas);
            panel.gameObject.SetActive(false);
            var selector = panel.gameObject.AddComponent<global::LevelSelector>();
            selector.TitleText = Scenes.Ui<Text>("Title", panel);
            selector.Fieldpaths = Levels.Instance.Sections.Select(section => new RalroRoBundleMonoObjectRef { GUID = "LevelSelector/" + section.Field }).ToArray();
            var buttons = Scenes.Ui<HerpElement>("Buttons", panel);
            Scenes.Button("BackButton", buttons.transform, selector.OnBackButton);
            // The shop's door is the finger tutorial's first step (buying the magnet); the shop's
            // Buy tab is the next.
            var door = Scenes.Button("Shop", buttons.transform, selector.OnShopButton).gameObject.AddComponent<TutorialSequenceElement>();
            door.Text = new LanguageKey("tutorial_shop_hint_1");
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
