// The host program: does the engine's part for the game on the engine stand-in (data paths, the frame loop, input) and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Starts the game the way the engine would: sets the data paths, adds GameInitialiser to a new GameObject
    /// and runs frames on simulated time. Commands come from standard input, or from a script file given as an argument.
    /// </summary>
    public static class Program
    {
        private const string Help =
@"commands:
  frames N                    run N frames (1/60 s each)
  seconds S                   run S seconds of frames
  print                       the current state, the open popups and the active objects with their texts
  call PATH COMPONENT.METHOD [ARG...]
                              call a method on a component of the active object PATH (a name or a/b/c path) or above it, as its
                              button would; on a button's own path, the button is selected and the mouse released, as a tap does
  press PATH                  press the button of the active object PATH: the listeners the game gave it run
  tap X Y                     press and release the mouse at world point X,Y
  drag X1 Y1 X2 Y2 [X Y...]   press at the first world point, move through the others, release at the last
  back                        press the back key
  quit                        exit";

        public static int Main(string[] args)
        {
            string dataFolder = "playerdata";
            string script = null, screen = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataFolder = args[++i];
                else if (args[i] == "--screen" && i + 1 < args.Length) screen = args[++i];
                else if (args[i] == "--help") { Console.WriteLine("usage: Player [--data FOLDER] [--screen PREFAB] [SCRIPT]\n" + Help); return 0; }
                else script = args[i];
            }
            Application.dataPath = FindSource();
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Application.persistentDataPath);
            Debug.ToConsole = true;
            Engine.Reset();
            if (screen != null) OpenScreen(screen);
            else Start();

            // Commands come from the script file or from standard input, and the loop runs until
            // the input ends; Quit then runs, so the game hears the end as it does for "quit".
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without being echoed.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // A failing command, such as one with a missing argument, is printed as an error
                // and the loop goes on; only "quit" or the end of the input stops the run.
                try
                {
                    // Run returns false only for "quit", which has already called Quit, so
                    // returning here keeps Quit from running twice.
                    if (!Run(line)) return 0;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
            Quit();
            return 0;
        }

        /// <summary>The game's start: GameInitialiser on a new GameObject, as the first scene holds it.</summary>
        public static void Start()
        {
            Engine.Execute(() => new GameObject("GameInitialiser").AddComponent<GameInitialiser>());
        }

        /// <summary>
        /// A developer's screen opened as its own scene instead of the game's start: the screen's prefab, which the
        /// scene holds again when the game reloads it.
        /// </summary>
        public static void OpenScreen(string prefab)
        {
            _ = typeof(GameInitialiser).Assembly; // the game's scripts load before any scene, as in the engine
            Action open = () => UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefab));
            // The open action is stored under the current level's name, so a reload of that scene
            // creates the prefab again instead of the game's start.
            Engine.Scenes[Application.loadedLevel.ToString()] = open;
            Engine.Execute(open);
        }

        /// <summary>The end of the run: the game hears that the player leaves it.</summary>
        public static void Quit()
        {
            Engine.Execute(Engine.Quit);
        }

        /// <summary>The folder holding Resources: src beside the working folder or above the program.</summary>
        public static string FindSource()
        {
            // The working folder is tried first, then the program's folder; from each, every
            // parent is checked. For example, starting in /a/b/player, it checks /a/b/player/src,
            // then /a/b/src, then /a/src, then /src, and returns the first that holds Game.csproj.
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string src = Path.Combine(dir.FullName, "src");
                    if (File.Exists(Path.Combine(src, "Game.csproj"))) return src;
                }
            }
            // When no folder matches, src under the working folder is used even if it does not
            // exist.
            return Path.GetFullPath("src");
        }

        private static bool Run(string line)
        {
            // Repeated spaces give no empty words, and words[0] exists because Main skips blank
            // lines; a missing argument throws an index error, which Main prints.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "frames":
                    Engine.Run(int.Parse(words[1]));
                    break;
                case "seconds":
                    // Seconds are rounded up to whole frames: with a 1/60 s frame, 0.5 gives 30
                    // frames and 0.51 gives 30.6, rounded up to 31.
                    Engine.Run((int)Math.Ceiling(Float(words[1]) / Engine.FrameTime));
                    break;
                case "print":
                    Console.Write(Describe());
                    break;
                case "call":
                    // One frame runs after the call, so its effects show before the next command.
                    Engine.Execute(() => Call(words[1], words[2], words.Skip(3).ToArray()));
                    Engine.Step();
                    break;
                case "press":
                    // The button's onClick listeners run directly, with no selection and no mouse.
                    // An object without a Button throws, and Main prints the error.
                    Engine.Execute(() => Active(words[1]).GetComponent<UnityEngine.UI.Button>().onClick.Invoke());
                    Engine.Step();
                    break;
                case "tap":
                    // A tap is a drag through a single point: press, then release, with no
                    // movement in between.
                    Drag(new[] { Point(words, 1) });
                    break;
                case "drag":
                    List<Vector3> points = new List<Vector3>();
                    // Words are read in X,Y pairs, and an odd trailing word is ignored. With no
                    // complete pair, Drag throws on points[0].
                    for (int i = 1; i + 1 < words.Length; i += 2) points.Add(Point(words, i));
                    Drag(points);
                    break;
                case "back":
                    Back();
                    break;
                case "quit":
                    Quit();
                    return false;
                default:
                    Console.WriteLine(Help);
                    break;
            }
            // A quit request from the game is only reported; the run goes on until "quit" or the
            // end of the input.
            if (Application.QuitRequested) Console.WriteLine("(the game asked to quit)");
            return true;
        }

        private static float Float(string word)
        {
            // Parsing uses the invariant culture, so "0.5" reads the same whatever the machine's
            // locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        private static Vector3 Point(string[] words, int index)
        {
            return new Vector3(Float(words[index]), Float(words[index + 1]), 0f);
        }

        /// <summary>Presses at the first world point, moves through the rest a few frames each, and releases.</summary>
        public static void Drag(IList<Vector3> points)
        {
            // The button is pressed for one frame, each segment takes four frames, and the release
            // is followed by two frames. Two points give 1 + 4 + 2 = 7 frames.
            MoveMouse(points[0]);
            Input.SetMouseButton(0, true);
            Engine.Step();
            for (int i = 1; i < points.Count; i++)
            {
                for (int step = 1; step <= 4; step++)
                {
                    // For example, from 0,0 to 4,0 the mouse passes 1,0, then 2,0, then 3,0, then
                    // 4,0.
                    MoveMouse(Vector3.Lerp(points[i - 1], points[i], step / 4f));
                    Engine.Step();
                }
            }
            Input.SetMouseButton(0, false);
            Engine.Step();
            Engine.Step();
        }

        /// <summary>Presses and releases the back key.</summary>
        public static void Back()
        {
            // Key down and key up fall in separate frames, so the game sees both the press and the
            // release.
            Input.SetKey(KeyCode.Escape, true);
            Engine.Step();
            Input.SetKey(KeyCode.Escape, false);
            Engine.Step();
        }

        private static void MoveMouse(Vector3 world)
        {
            Camera camera = Camera.main;
            // Without a main camera, the world point is used unchanged as the screen position.
            Input.mousePosition = camera != null ? camera.WorldToScreenPoint(world) : world;
        }

        private static void Call(string path, string target, string[] args)
        {
            // The target is split at the last dot, so the component may be named with its
            // namespace: "UI.Menu.Close" gives component "UI.Menu" and method "Close". A target
            // with no dot throws.
            int dot = target.LastIndexOf('.');
            string componentName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            GameObject go = Active(path);
            // The selection and release happen only when the object is Selectable and an
            // EventSystem exists; a frame runs so the game sees them before the method is called.
            if (go.GetComponent<UnityEngine.UI.Selectable>() != null && UnityEngine.EventSystems.EventSystem.current != null)
            {
                // A button's own path: it is selected and the mouse released, as a tap on it does; its handler is on it or above it.
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(go);
                Input.SetMouseButton(0, false);
                Engine.Step();
            }
            Component component = null;
            // The object is searched first, then each of its parents, and the nearest component
            // matching the short or full type name wins.
            for (Transform t = go.transform; t != null && component == null; t = t.parent)
                component = t.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == componentName || c.GetType().FullName == componentName);
            if (component == null) throw new ArgumentException(path + " has no " + componentName);
            // Methods are matched by name and argument count only, public or not; when several
            // match, the first one reflection returns is used.
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null) throw new ArgumentException(componentName + " has no method " + methodName + " taking " + args.Length + " arguments");
            // Each word is converted to its parameter's type: enums by name ignoring case, others
            // with ChangeType under the invariant culture, such as "3" to an int.
            object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            try
            {
                method.Invoke(component, values);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }

        private static GameObject Active(string path)
        {
            // The first active object in scene order matches when its full path equals PATH, ends
            // with "/" + PATH, or its name equals PATH; so "Panel/Ok" finds "Canvas/Panel/Ok".
            GameObject go = Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && (PathOf(g) == path || PathOf(g).EndsWith("/" + path) || g.name == path));
            if (go == null) throw new ArgumentException("no active object " + path);
            return go;
        }

        private static object Convert(string word, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, word, true);
            return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }

        private static string PathOf(GameObject go)
        {
            string path = go.name;
            // Parent names are prepended up to the root: Ok under Panel under Canvas gives
            // "Canvas/Panel/Ok".
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>The current state, the open popups and the active objects with their texts.</summary>
        private static string Describe()
        {
            StringBuilder text = new StringBuilder();
            // The state and popups are read by reflection from the Game assembly; a missing type
            // or member gives "none" for the state and no popups line.
            object state = Static("UserInterface.System.StateMachine", "State");
            text.AppendLine("state: " + (state == null ? "none" : state.GetType().Name));
            object popups = Static("UserInterface.System.PopupMachine", "ActivePopups");
            if (popups is System.Collections.IEnumerable list)
                text.AppendLine("popups: " + string.Join(", ", list.Cast<object>().Select(p => p.GetType().Name)));
            text.AppendLine("objects:");
            // Only active roots are listed; below them, children are kept when activeSelf is true,
            // since their parents are already active.
            foreach (GameObject root in Engine.RootObjects())
                if (root.activeInHierarchy) DescribeObject(root, 1, text);
            return text.ToString();
        }

        private static object Static(string typeName, string member)
        {
            // The type is looked up in the Game assembly, and a static property is tried before a
            // static field, public or not.
            Type type = Type.GetType(typeName + ", Game");
            if (type == null) return null;
            PropertyInfo p = type.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (p != null) return p.GetValue(null);
            FieldInfo f = type.GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return f != null ? f.GetValue(null) : null;
        }

        private static void DescribeObject(GameObject go, int depth, StringBuilder text)
        {
            text.Append(new string(' ', depth * 2)).Append(go.name);
            // The first component, which in Unity is the Transform, is left out.
            string[] components = go.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name).ToArray();
            if (components.Length > 0) text.Append(" [" + string.Join(", ", components) + "]");
            UnityEngine.UI.Text label = go.GetComponent<UnityEngine.UI.Text>();
            // Line breaks in texts are escaped, so each object stays on one line. A UI Text is
            // shown only when enabled, while a TextMesh is shown whenever it has text.
            if (label != null && label.enabled && label.text.Length > 0) text.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && mesh.text.Length > 0) text.Append(" \"" + mesh.text.Replace("\n", "\\n") + "\"");
            UnityEngine.UI.Toggle toggle = go.GetComponent<UnityEngine.UI.Toggle>();
            if (toggle != null) text.Append(toggle.isOn ? " (on)" : " (off)");
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && collider.enabled)
                text.Append(string.Format(CultureInfo.InvariantCulture, " at {0:0.##} {1:0.##}", collider.bounds.center.x, collider.bounds.center.y));
            text.AppendLine();
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) DescribeObject(child.gameObject, depth + 1, text);
        }
    }
}
