// The start: does the engine's part and no more. It registers a builder for each scene of the
// build, boots the game from scene 0 and runs the player loop, printing the log. Input comes from
// standard input when it is redirected, one command a line (see Usage); otherwise it runs the boot
// to the main menu and a number of frames, then quits through Application.Quit.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static class Program
    {
        const string Usage = @"Commands, one a line:
  frames N        run N frames
  until SCENE     run frames until the scene SCENE is loaded (at most 3600)
  click NAME      click the active object named NAME (its pointer down, up and click handlers);
                  with no object of that name, the active button whose child Text shows NAME
                  (or, for a text of several lines, shows it as its first line)
  key KEYCODE     press a key (a UnityEngine.KeyCode name) for one frame
  scene           print the loaded scene
  texts           print the texts on screen (the active Text components: object name and text)
  quit            quit the game (Application.Quit)";

        public static int Main(string[] args)
        {
            int frames = 120;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i], CultureInfo.InvariantCulture);
                else if (args[i] == "--realtime") PlayerLoop.RealTime = true;
                else if (args[i] == "--help")
                {
                    Console.WriteLine("dotnet run --project host [-- --frames N] [--realtime]\n" + Usage);
                    return 0;
                }
            }

            Start();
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

        /// <summary>Registers the scenes and boots the game from scene 0, as the engine does.</summary>
        public static void Start()
        {
            Screen.SetResolution(1280, 720, false);
            PlayerLoop.SetBuildScenes(BuildSettings.Scenes);
            Scenes.Register();
            Physics.Enable();
            PlayerLoop.Boot(typeof(BuildSettings).Assembly, typeof(IAPHelperInterface).Assembly);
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
                        if (!Click(argument)) Console.WriteLine("host: no active object named " + argument);
                        break;
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                        PlayerLoop.RunFrame();
                        break;
                    case "texts":
                        PrintTexts();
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
        }

        /// <summary>
        /// The active button whose child Text shows the text, or shows it as the first of its lines (a
        /// dialog's buttons are clones named alike; a save's button shows its account, then its time).
        /// </summary>
        static GameObject ButtonShowing(string text)
        {
            foreach (UnityEngine.UI.Button button in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>())
            {
                if (!button.isActiveAndEnabled) continue;
                UnityEngine.UI.Text label = button.GetComponentInChildren<UnityEngine.UI.Text>();
                if (label != null && (label.text == text || label.text.Split('\n')[0] == text)) return button.gameObject;
            }
            return null;
        }

        /// <summary>Clicks an object as the engine's input module does: pointer down, up, then click.</summary>
        public static bool Click(string name)
        {
            GameObject target = GameObject.Find(name);
            if (target == null) target = ButtonShowing(name);
            if (target == null) return false;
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
    }
}
