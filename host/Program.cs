// The start: does the engine's part and no more. It registers a builder for each scene of the
// build, boots the game from scene 0 and runs the player loop, printing the log. Input comes from
// standard input when it is redirected, one command a line (see Usage); otherwise it runs the boot
// to the main menu and a number of frames, then quits through Application.Quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static class Program
    {
        const string Usage = @"Commands, one a line:
  frames N        run N frames
  until SCENE     run frames until the scene SCENE is loaded (at most 3600)
  click NAME      click the active object named NAME that a touch reaches (an enabled graphic of
                  its own or of a child; its pointer down, up and click handlers);
                  else the active button whose child Text shows NAME
                  (or, for a text of several lines, shows it as its first line), else the
                  immediate-mode button (or text field, to focus it) drawn with the text NAME
  hold NAME       press and hold the object NAME (found as click finds it) as long as a long press
                  needs (until the game takes the press, at most 2 s), then release it
  type TEXT       type TEXT into the focused immediate-mode text field (replacing its text)
  key KEYCODE [N] press a key (a UnityEngine.KeyCode name) and hold it for N frames (1)
  background      send the app to the background for a frame and back (OnApplicationPause)
  done FIELD N    the save gets the field's first N levels (0 to N-1) as played to their end with every
                  enemy beaten (three stars each), as the game records a finished level, and is saved
  scene           print the loaded scene
  texts           print the texts on screen (the active Text components: object name and text),
                  then what the immediate-mode GUI drew (kind and text)
  knight          print where the knight is in a level and how he does, where the camera is, and the
                  slow motion (bullet time) when time runs slower
  sounds          print each playing audio source (object, clip, mute, volume)
  quit            quit the game (Application.Quit)";

        public static int Main(string[] args)
        {
            int frames = 120;
            string scene = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--realtime") PlayerLoop.RealTime = true;
                else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
                else if (args[i] == "--help")
                {
                    Console.WriteLine("dotnet run --project host [-- --frames N] [--realtime] [--scene SCENE]\n" + Usage);
                    return 0;
                }
            }

            Start(scene);
            if (!Console.IsInputRedirected || !RunCommands())
            {
                RunUntilScene("MainMenu");
                PlayerLoop.RunFrames(frames);
                PrintTexts();
                Application.Quit();
            }
            PlayerLoop.RunFrame();
            PlayerLoop.Shutdown();
            return 0;
        }

        /// <summary>
        /// Registers the scenes and boots the game from scene 0, as the engine does, or in the named
        /// scene, as the editor plays the scene open in it.
        /// </summary>
        public static void Start(string scene = null)
        {
            Screen.SetResolution(1280, 720, false);
            PlayerLoop.SetBuildScenes(BuildSettings.Scenes);
            Scenes.Register();
            ProjectSettings.Apply();
            PlayerLoop.Boot(scene == null ? 0 : Array.IndexOf(BuildSettings.Scenes, scene), typeof(BuildSettings).Assembly, typeof(IAPHelperInterface).Assembly);
        }

        /// <summary>Runs the commands of standard input; false when it gave none.</summary>
        static bool RunCommands()
        {
            string line;
            bool any = false;
            while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                any = true;
                string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
                string argument = parts.Length > 1 ? parts[1].Trim() : "";
                switch (parts[0])
                {
                    case "frames":
                        PlayerLoop.RunFrames(int.Parse(argument, CultureInfo.InvariantCulture));
                        break;
                    case "until":
                        RunUntilScene(argument);
                        break;
                    case "click":
                        if (!Click(argument)) Console.WriteLine("host: nothing a touch reaches named " + argument);
                        break;
                    case "hold":
                        if (!Hold(argument)) Console.WriteLine("host: nothing a touch reaches named " + argument);
                        break;
                    case "key":
                        string[] key = argument.Split(' ');
                        var code = (KeyCode)Enum.Parse(typeof(KeyCode), key[0]);
                        Input.SetKey(code, true);
                        PlayerLoop.RunFrames(key.Length > 1 ? int.Parse(key[1], CultureInfo.InvariantCulture) : 1);
                        Input.SetKey(code, false);
                        PlayerLoop.RunFrame();
                        break;
                    case "done":
                        Done(argument);
                        break;
                    case "background":
                        PlayerLoop.Pause(true);
                        PlayerLoop.RunFrame();
                        PlayerLoop.Pause(false);
                        break;
                    case "type":
                        if (GUI.Type(argument)) PlayerLoop.RunFrame();
                        else Console.WriteLine("host: no text field on screen");
                        break;
                    case "texts":
                        PrintTexts();
                        break;
                    case "knight":
                        PrintKnight();
                        break;
                    case "sounds":
                        PrintSounds();
                        break;
                    case "scene":
                        Console.WriteLine("host: scene " + Application.loadedLevelName);
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                    default:
                        Console.WriteLine("host: unknown command " + parts[0] + "\n" + Usage);
                        break;
                }
            }
            return any;
        }

        /// <summary>Levels recorded as finished through the game's own level states, then the save written.</summary>
        static void Done(string argument)
        {
            string[] parts = argument.Split(' ');
            var field = (FieldTypes)Enum.Parse(typeof(FieldTypes), parts[0]);
            int count = int.Parse(parts[1], CultureInfo.InvariantCulture);
            for (int level = 0; level < count; level++)
                TileMapStates.GetTileMapState(field, level).AddStat(new TileMapStat { EnemyPercentages = 1 });
            BrisabexData.SaveLocal();
        }

        static void RunUntilScene(string scene)
        {
            if (!PlayerLoop.RunUntil(() => Application.loadedLevelName == scene, 3600))
                Console.WriteLine("host: scene " + scene + " did not load");
        }

        static void PrintTexts()
        {
            foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                    Console.WriteLine("host: text " + text.name + ": " + text.text.Replace("\n", " / "));
            foreach (var control in GUI.Drawn)
                if (control.Value.Trim() != "")
                    Console.WriteLine("host: gui " + control.Key + ": " + string.Join(" / ", control.Value.Split('\n').Select(l => l.Trim()).Where(l => l != "")));
        }

        static void PrintSounds()
        {
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
                if (source.isPlaying)
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "host: sound {0}: clip {1}, playing, mute {2}, volume {3:0.00}",
                        source.name, source.clip != null ? source.clip.name : "none", source.mute, source.volume));
        }

        /// <summary>What the screen shows of the knight in a level: where he is, his state, his stamina bar; and the camera.</summary>
        static void PrintKnight()
        {
            Player knight = UnityEngine.Object.FindObjectOfType<Player>();
            if (knight == null)
            {
                Console.WriteLine("host: no knight in this scene");
                return;
            }
            Vector3 at = knight.transform.position;
            StaminaIndicator stamina = knight.StaminaIndicator;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "host: knight at ({0:0.0}, {1:0.0}) {2}, {3}{4}, stamina {5}; camera at ({6:0.0}, {7:0.0}){8}",
                at.x, at.y, Player.isAlive ? "alive" : "dead", knight.characterController2D.isGrounded ? "on the ground" : "in the air",
                knight.attackController.Attacking ? ", attacking" : "", stamina.gameObject.activeSelf ? stamina.Percentage.ToString("0%", CultureInfo.InvariantCulture) : "full (hidden)",
                Camera.main.transform.position.x, Camera.main.transform.position.y,
                Time.timeScale < 1f ? string.Format(CultureInfo.InvariantCulture, "; slow motion, time x{0:0.00}", Time.timeScale) : ""));
        }

        /// <summary>
        /// The active button whose child Text shows the text, or shows it as the first of its lines (a
        /// dialog's buttons are clones named alike; a save's button shows its account, then its time).
        /// </summary>
        static GameObject ButtonShowing(string text)
        {
            foreach (UnityEngine.UI.Button button in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>())
            {
                if (!button.isActiveAndEnabled || !Touchable(button.gameObject)) continue;
                UnityEngine.UI.Text label = button.GetComponentInChildren<UnityEngine.UI.Text>();
                if (label != null && (label.text == text || label.text.Split('\n')[0] == text)) return button.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A touch reaches an object through an enabled graphic of its own or of a child: the engine's
        /// raycaster hits enabled graphics only (a hidden arrow is not hit).
        /// </summary>
        static bool Touchable(GameObject target)
        {
            return target.GetComponentsInChildren<UnityEngine.UI.Graphic>().Any(graphic => graphic.enabled);
        }

        /// <summary>The active object of that name that a touch reaches, else the button showing that text.</summary>
        static GameObject Touched(string name)
        {
            GameObject target = GameObject.Find(name);
            return target != null && Touchable(target) ? target : ButtonShowing(name);
        }

        /// <summary>Clicks an object as the engine's input module does: pointer down, up, then click.</summary>
        public static bool Click(string name)
        {
            GameObject target = Touched(name);
            if (target == null)
            {
                // Else the immediate-mode GUI's button or text field drawn with that text.
                if (!GUI.Click(name)) return false;
                PlayerLoop.RunFrame();
                return true;
            }
            // A press released where it began, as the engine's input module marks it.
            var data = new PointerEventData(EventSystem.current) { eligibleForClick = true };
            // As the engine's event system does, a handler's exception is logged and the game goes on.
            try
            {
                foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
                foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(data);
                foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
                data.eligibleForClick = false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            PlayerLoop.RunFrame();
            return true;
        }

        /// <summary>
        /// A long press as the engine's input module reports it: pointer down over the object (the
        /// raycaster of its canvas under the pointer), the mouse button held while the frames run
        /// until a handler takes the press (it marks it no longer a click) or 2 s pass, then up, and
        /// the click only if the press is still one.
        /// </summary>
        public static bool Hold(string name)
        {
            GameObject target = Touched(name);
            if (target == null) return false;
            var hit = new RaycastResult { gameObject = target, module = target.GetComponentInParent<BaseRaycaster>() };
            var data = new PointerEventData(EventSystem.current) { eligibleForClick = true, pointerCurrentRaycast = hit, pointerPressRaycast = hit };
            if (data.enterEventCamera != null) data.position = data.pressPosition = data.enterEventCamera.WorldToScreenPoint(target.transform.position);
            Input.mousePosition = data.position;
            Input.SetKey(KeyCode.Mouse0, true);
            try
            {
                foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(data);
                PlayerLoop.RunUntil(() => !data.eligibleForClick, 120);
                Input.SetKey(KeyCode.Mouse0, false);
                foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(data);
                if (data.eligibleForClick)
                    foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>()) handler.OnPointerClick(data);
            }
            catch (Exception e)
            {
                Input.SetKey(KeyCode.Mouse0, false);
                Debug.LogException(e);
            }
            PlayerLoop.RunFrame();
            return true;
        }
    }
}
