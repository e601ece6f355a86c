// Test helpers: each test runs in its own load context (the game keeps its state in statics, as Unity games do), and
// boots the game as the player does, on a data folder of its own.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Runs a test body with fresh copies of the game and its stand-ins, so no static state leaks between tests.
    /// </summary>
    public static class Isolated
    {
        private class Context : AssemblyLoadContext
        {
            private readonly string _folder = AppContext.BaseDirectory;

            public Context() : base("test", true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                if (name.Name.StartsWith("System") || name.Name.StartsWith("xunit") || name.Name.StartsWith("Microsoft"))
                    return null;
                string path = Path.Combine(_folder, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        /// <summary>Runs a non-capturing lambda in a fresh context; the data folder is handed to GameHost.Boot.</summary>
        public static void Run(Action body, string dataFolder = null)
        {
            AppContext.SetData("GameHost.DataFolder", dataFolder ?? NewDataFolder());
            Context context = new Context();
            try
            {
                Assembly tests = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location);
                MethodInfo method = body.Method;
                Type type = tests.GetType(method.DeclaringType.FullName, true);
                object target = method.IsStatic ? null : Activator.CreateInstance(type, true);
                MethodInfo copy = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(m => m.Name == method.Name);
                // The body runs as the engine runs a frame's code, so the game's task continuations run at once.
                Type engine = context.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Engine", true);
                Action run = () => copy.Invoke(target, null);
                engine.GetMethod("Execute").Invoke(null, new object[] { run });
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e;
                while (inner is TargetInvocationException && inner.InnerException != null) inner = inner.InnerException;
                ExceptionDispatchInfo.Capture(inner).Throw();
            }
            finally
            {
                context.Unload();
            }
        }

        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>
    /// Boots and drives the game inside an isolated test body, the way the player does.
    /// </summary>
    public static class GameHost
    {
        public static string DataFolder
        {
            get { return (string)AppContext.GetData("GameHost.DataFolder"); }
        }

        /// <summary>Sets the data paths, opens an empty scene and, unless told otherwise, adds GameInitialiser.</summary>
        public static void Boot(bool start = true)
        {
            Debug.LogMessage += (type, text) => { if (type == LogType.Error || type == LogType.Exception) _errors.Add(text); };
            Application.dataPath = Player.Program.FindSource();
            Application.persistentDataPath = DataFolder;
            Engine.Reset();
            if (start) Player.Program.Start();
        }

        /// <summary>Runs frames until the condition holds, failing the test when it does not within the limit.</summary>
        public static void RunUntil(Func<bool> condition, string what, int maxFrames = 3000)
        {
            if (!Engine.RunUntil(condition, maxFrames))
                throw new Xunit.Sdk.XunitException("not reached within " + maxFrames + " frames: " + what + Errors());
        }

        private static readonly System.Collections.Generic.List<string> _errors = new System.Collections.Generic.List<string>();

        private static string Errors()
        {
            return _errors.Count == 0 ? "" : "; logged errors: " + string.Join(" | ", _errors);
        }

        /// <summary>Presses at the first world point, moves through the rest and releases, as the player's drag.</summary>
        public static void Drag(params Vector3[] points)
        {
            Player.Program.Drag(points);
        }

        /// <summary>The world positions of grid cells given as x, y pairs.</summary>
        public static Vector3[] Cells(params int[] xy)
        {
            return Enumerable.Range(0, xy.Length / 2).Select(i => Grid.Get(xy[2 * i], xy[2 * i + 1]).transform.position).ToArray();
        }

        public static void Tap(Vector3 world)
        {
            Player.Program.Drag(new[] { world });
        }

        public static void Back()
        {
            Player.Program.Back();
        }

        /// <summary>Ends the run as the player's quit does: the game hears that the player leaves it.</summary>
        public static void Quit()
        {
            Player.Program.Quit();
        }
    }
}
