// Stand-in for the Unity engine: the host's side (the editor/player). Scenes are registered as
// builders, frames are stepped by tests or played in real time with typed commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        const float FrameTime = 1f / 30;
        static bool inPlay;
        static double commandsWaitUntil;
        internal static bool quitRequested;

        /// <summary>Where Debug.Log and the engine's messages print; the console unless Play is given another writer.</summary>
        public static TextWriter Out { get; set; } = Console.Out;
        /// <summary>Application.internetReachability.</summary>
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>An inactive GameObject kept out of every scene, to be filled and used with Instantiate.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        /// <summary>Loads the scene now (as pressing play on it in the editor), without running a frame.</summary>
        public static void LoadScene(string name)
        {
            using var _ = Enter();
            SceneManager.LoadScene(name);
            ProcessSceneOps();
        }

        public static void Reset()
        {
            using (Enter())
            {
                // Objects that an OnDestroy creates are destroyed in the next pass.
                for (int pass = 0; pass < 3; pass++)
                    foreach (var g in objects.Where(g => !g.destroyed && g._transform._parent == null).ToList())
                        try { DestroyNow(g); } catch (Exception e) { Debug.LogException(e); }
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            sceneBuilders.Clear(); loadedScenes.Clear(); sceneOps.Clear(); timers.Clear(); animationEvents.Clear(); requests.Clear();
            loadedScenes.Add(ddolScene);
            activeScene = null; buildScene = null; suspended = 0;
            time = unscaledTime = 0; Time.timeScale = 1; Time.deltaTime = Time.unscaledDeltaTime = 0;
            Input.Clear(); Physics2D.Clear(); context.Clear();
            quitRequested = false; inPlay = false;
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerPrefs.Reload();
        }

        /// <summary>Runs frames of 1/30 s without sleeping.</summary>
        public static void Step(int frames = 1)
        {
            using var _ = Enter();
            for (int i = 0; i < frames; i++) Frame(FrameTime);
        }

        public static void RunSeconds(float seconds) => Step(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4)));

        /// <summary>Steps frames, sleeping a few ms between them, until the condition holds or the real-time timeout passes.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 10)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.Elapsed.TotalSeconds > timeoutSeconds) return false;
                Step();
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>Runs host code (a test's call into the game) on the frame loop's thread and SynchronizationContext, as a script's call.</summary>
        public static void Run(Action action)
        {
            using var _ = Enter();
            action();
        }

        static IDisposable Enter()
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            return new Restore(previous);
        }
        sealed class Restore : IDisposable
        {
            readonly SynchronizationContext previous;
            public Restore(SynchronizationContext previous) { this.previous = previous; }
            public void Dispose() { if (!inPlay) SynchronizationContext.SetSynchronizationContext(previous); }
        }

        /// <summary>Runs one typed command; false on quit (or once Application.Quit was called).</summary>
        public static bool Execute(string command, TextWriter output)
        {
            using var _ = Enter();
            var line = (command ?? "").Trim();
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return !quitRequested;
            string verb = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1] : null;
            switch (verb)
            {
                case "show": Show(output); break;
                case "click":
                    var sel = Visible<Selectable>().FirstOrDefault(s => s.name == arg && s.interactable && (s is Button || s is Toggle));
                    if (sel is Button b) b.onClick.Invoke();
                    else if (sel is Toggle t) t.isOn = !t.isOn;
                    else output.WriteLine($"no button {arg}");
                    break;
                case "type":
                    var text = parts.Length > 2 ? parts[2] : "";
                    var field = Visible<InputField>().FirstOrDefault(f => f.name == arg && f.interactable);
                    var slider = Visible<Slider>().FirstOrDefault(f => f.name == arg && f.interactable);
                    if (field != null) field.text = text;
                    else if (slider != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) slider.value = v;
                    else output.WriteLine($"no input field {arg}");
                    break;
                case "key":
                case "hold":
                    float secs = 0;
                    if (arg == null || !Enum.TryParse<KeyCode>(arg, true, out var key)) { output.WriteLine($"no key {arg}"); break; }
                    if (verb == "hold" && (parts.Length < 3 || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out secs))) { output.WriteLine("usage: hold KEY SECONDS"); break; }
                    Input.Press(key, secs);
                    break;
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var w)) { output.WriteLine("usage: wait SECONDS"); break; }
                    if (inPlay) commandsWaitUntil = unscaledTime + w;
                    else RunSeconds(w);
                    break;
                case "scene":
                    if (arg == null || !sceneBuilders.ContainsKey(arg)) output.WriteLine($"no scene {arg}; scenes: {string.Join(", ", sceneBuilders.Keys)}");
                    else SceneManager.LoadScene(arg);
                    break;
                case "quit": return false;
                default: output.WriteLine("commands: show, click NAME, type NAME TEXT, key KEY, hold KEY SECONDS, wait SECONDS, scene NAME, quit"); break;
            }
            return !quitRequested;
        }

        static IEnumerable<T> Visible<T>() where T : Behaviour =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => c.enabled);

        static void Show(TextWriter output)
        {
            output.WriteLine($"-- scene {SceneManager.GetActiveScene().name} --");
            foreach (var c in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).Where(c => c.enabled))
            {
                switch (c)
                {
                    case Text t: output.WriteLine($"{t.name}: {t.text}"); break;
                    case Button b when b.interactable: output.WriteLine($"[{b.name}]"); break;
                    case Toggle tg when tg.interactable: output.WriteLine($"[{tg.name}] {(tg.isOn ? "on" : "off")}"); break;
                    case InputField f when f.interactable: output.WriteLine($"{f.name} <{f.text}>"); break;
                    case Slider s when s.interactable: output.WriteLine($"{s.name} <{s.value.ToString(CultureInfo.InvariantCulture)}>"); break;
                }
            }
        }

        /// <summary>The real-time player: 30 frames a second, commands read from input between frames; end of input or Application.Quit ends the run.</summary>
        public static int Play(string firstScene, TextReader input, TextWriter output)
        {
            var previousOut = Out;
            Out = output;
            var previous = SynchronizationContext.Current;
            inPlay = true;
            try
            {
                using (Enter()) { }
                if (!sceneBuilders.ContainsKey(firstScene)) { output.WriteLine($"no scene {firstScene}; scenes: {string.Join(", ", sceneBuilders.Keys)}"); return 1; }
                LoadScene(firstScene);
                var lines = new BlockingCollection<string>();
                var reader = new Thread(() =>
                {
                    try { string l; while ((l = input.ReadLine()) != null) lines.Add(l); } catch (Exception) { }
                    lines.Add(null);
                }) { IsBackground = true };
                reader.Start();
                var clock = Stopwatch.StartNew();
                double next = 0;
                while (true)
                {
                    // A frame first, and none of the commands while a scene waits to load: a loaded scene has had its Start.
                    Step();
                    output.Flush();
                    if (quitRequested) return 0;
                    while (unscaledTime >= commandsWaitUntil && sceneOps.Count == 0 && lines.TryTake(out var line))
                    {
                        if (line == null || !Execute(line, output)) return 0;
                        output.Flush();
                    }
                    next += FrameTime;
                    var sleep = next - clock.Elapsed.TotalSeconds;
                    if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
                }
            }
            finally
            {
                inPlay = false;
                output.Flush();
                Out = previousOut;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // ---- animation events and other timed callbacks ----
        sealed class Timer { public Object owner; public double at; public Action callback; }
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<Animator, List<(string parameter, float delay, Action callback)>> animationEvents = new Dictionary<Animator, List<(string, float, Action)>>();

        /// <summary>
        /// An animation event: when the trigger is set (or the bool becomes true, or Play names the state) on this
        /// animator, callback runs after delay seconds of scaled time. A null parameter stands for the default
        /// state, which starts when the animator is enabled. Instantiate gives a clone the prefab's events, those
        /// that are a method of a component in the prefab (not a lambda) pointed at the clone's component.
        /// </summary>
        public static void OnAnimation(Animator animator, string parameter, float delay, Action callback)
        {
            if (!animationEvents.TryGetValue(animator, out var list)) animationEvents[animator] = list = new List<(string, float, Action)>();
            list.Add((parameter, delay, callback));
        }

        internal static void AnimationStarted(Animator animator, string parameter)
        {
            if (!animationEvents.TryGetValue(animator, out var list)) return;
            foreach (var e in list.Where(e => e.parameter == parameter))
                After(animator, e.delay, e.callback);
        }

        /// <summary>Runs callback after delay seconds of scaled time, while owner lives and is active.</summary>
        internal static void After(Object owner, float delay, Action callback) => timers.Add(new Timer { owner = owner, at = time + delay, callback = callback });

        static void RunTimers()
        {
            foreach (var t in timers.Where(t => t.at <= time + 1e-5).ToList())
            {
                timers.Remove(t);
                if (t.owner is Component c && (c.destroyed || !c.gameObject.activeInHierarchy)) continue;
                Guard(t.callback);
            }
        }

        /// <summary>A blank clip of that length in seconds.</summary>
        public static AudioClip Clip(string name, float length) => AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);

        /// <summary>A blank sprite.</summary>
        public static Sprite Sprite(string name) => new Sprite { name = name, rect = new Rect(0, 0, 100, 100) };
    }
}
