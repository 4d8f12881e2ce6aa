// The host's part: starts the engine stand-in on the registered scenes, runs frames and passes the
// player's input, one typed command at a time, and prints what the screen shows. No game logic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Drives the game from outside it. Start resets the engine and the scripts' static fields,
    /// applies the options to the device settings, registers prefabs and scenes, loads build index
    /// 0 and runs about 0.1 s of frames. Tap, Hold, Key and Pause set an input state and run 1/60 s
    /// frames, so scripts see both the press and the release. Press and Drag find objects by path
    /// through Find and act on them directly, and Show reads the active scene back as text. Execute
    /// turns one typed line into one of these calls, and Start must come before all the others
    /// because they work on the scene it loaded.
    /// </summary>
    public class Options
    {
        /// <summary>
        /// The defaults describe a portrait phone with vibration and network; Program replaces any
        /// of them from the command line.
        /// </summary>
        public RuntimePlatform Platform = RuntimePlatform.Android;
        public SystemLanguage Language = SystemLanguage.English;
        public int Width = 1080;
        public int Height = 1920;
        public bool Vibration = true;
        /// <summary>
        /// False by default. When true, Start marks the network unreachable and makes ad loads
        /// fail.
        /// </summary>
        public bool Offline;
        /// <summary>
        /// Passed to UnityEngine.Random.InitState, so the same seed gives the same sequence from
        /// that generator.
        /// </summary>
        public int Seed = 1;
        /// <summary>
        /// A relative directory is resolved against the current directory when Start sets
        /// persistentDataPath.
        /// </summary>
        public string DataPath = "save";
        public string Price = "$0.99";
    }

    public static class Host
    {
        /// <summary>
        /// One frame at 60 frames per second, about 0.0167 s. Every input helper below passes this
        /// as the frame length.
        /// </summary>
        public const float FrameLength = 1f / 60f;

        /// <summary>A fresh start of the game, as launching the app does: scene 0, which loads "main".</summary>
        public static void Start(Options o)
        {
            Engine.Reset();
            // Puts the game assembly's writable statics back to the values recorded on the first
            // call, so state left by an earlier Start doesn't carry into this run.
            ResetStatics(typeof(GameMaster).Assembly);
            Application.platform = o.Platform;
            Application.systemLanguage = o.Language;
            // GetFullPath anchors a relative DataPath such as "save" to the current directory.
            Application.persistentDataPath = Path.GetFullPath(o.DataPath);
            Screen.width = o.Width;
            Screen.height = o.Height;
            SystemInfo.supportsVibration = o.Vibration;
            // Reachability is changed only when offline. Otherwise it keeps whatever the engine
            // reset left.
            if (o.Offline) Application.internetReachability = NetworkReachability.NotReachable;
            GoogleMobileAds.Api.MobileAds.FailLoads = o.Offline;
            UnityEngine.Random.InitState(o.Seed);
            UnityEngine.Purchasing.UnityPurchasing.Price = o.Price;
            // Prefabs go before scenes because the main scene's builder loads the Floor prefab
            // through Resources, and Prefabs.Register is what puts it there.
            Prefabs.Register();
            Scenes.Register();
            // Index 0 is the scene that holds only InitializeMaster, and that scene goes on to
            // load main.
            SceneManager.LoadScene(0);
            // 0.1 s at 1/60 s a frame is about six frames, so the load and the first setup run
            // before the first command.
            Engine.Run(0.1f, FrameLength);
        }

        /// <summary>
        /// Maps each writable static field to the value it held when first recorded. It stays null
        /// until the first ResetStatics.
        /// </summary>
        static Dictionary<FieldInfo, object> initialStatics;

        /// <summary>The engine starts each run with the scripts' static fields at their initial values.</summary>
        static void ResetStatics(Assembly game)
        {
            // Only the first call records. Later calls reuse those values, which were read before
            // any scene had been loaded.
            if (initialStatics == null)
            {
                initialStatics = new Dictionary<FieldInfo, object>();
                // Open generic types are skipped because their static fields can't be read without
                // type arguments. Types whose names start with '<' are skipped too, and constants
                // and readonly fields are left out below.
                foreach (Type t in game.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.StartsWith("<")))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = f.GetValue(null);
            }
            // SetValue gets a null target because every recorded field is static.
            foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
        }

        /// <summary>
        /// No input is held; this only advances time by the given number of seconds.
        /// </summary>
        public static void Wait(float seconds) { Engine.Run(seconds, FrameLength); }

        /// <summary>
        /// Press and release fall on separate frames, so a script polling the button sees one frame
        /// down and then one frame up.
        /// </summary>
        public static void Tap()
        {
            Input.SetMouseButton(0, true);
            Engine.Frame(FrameLength);
            Input.SetMouseButton(0, false);
            Engine.Frame(FrameLength);
        }

        /// <summary>
        /// Keeps the button down through Wait(seconds), then releases it and runs one more frame so
        /// the release is seen.
        /// </summary>
        public static void Hold(float seconds)
        {
            Input.SetMouseButton(0, true);
            Wait(seconds);
            Input.SetMouseButton(0, false);
            Engine.Frame(FrameLength);
        }

        /// <summary>
        /// Like Tap, but for a keyboard key: one frame down, one frame up.
        /// </summary>
        public static void Key(KeyCode key)
        {
            Input.SetKey(key, true);
            Engine.Frame(FrameLength);
            Input.SetKey(key, false);
            Engine.Frame(FrameLength);
        }

        /// <summary>
        /// Delivers the pause or resume callback, then runs one frame so scripts react before the
        /// next command.
        /// </summary>
        public static void Pause(bool paused)
        {
            Engine.ApplicationPause(paused);
            Engine.Frame(FrameLength);
        }

        /// <summary>An object by its path from a root ("Canvas/PanelTitle"), inactive ones too.</summary>
        public static GameObject Find(string path)
        {
            // Splits only at the first '/'. "Canvas/A/B" gives the root name "Canvas" and the path
            // "A/B", which Transform.Find follows through nested children, inactive ones included.
            string[] parts = path.Split(new[] { '/' }, 2);
            // Several roots can share a name. Each is tried in turn, and the first one that holds
            // the child path wins.
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects().Where(r => r.name == parts[0]))
            {
                if (parts.Length == 1) return root;
                Transform t = root.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
            // Null when no root has the name or when no such root holds the child path.
            return null;
        }

        /// <summary>A UI button's click: the named object's method (a component's, or SetActive) with its argument.</summary>
        public static string Press(string path, string method, string arg = null)
        {
            GameObject go = Find(path);
            if (go == null) return "no object " + path;
            object target = go;
            // SetActive is looked up on GameObject itself and keeps the GameObject as target.
            // Because m is already set, the component loop then stops at once.
            MethodInfo m = method == "SetActive" ? typeof(GameObject).GetMethod("SetActive") : null;
            // Otherwise the components are searched in order. target is set to the component just
            // searched, so after the break it is the one that owns the found method.
            foreach (Component c in go.GetComponents<Component>())
            {
                if (m != null) break;
                // First tries a public method of that name whose parameter count matches whether
                // text was given (0 or 1). Failing that, it takes one with a single optional
                // parameter, so M(int x = 0) can be pressed with no argument.
                m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1))
                    ?? c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional);
                target = c;
            }
            if (m == null) return "no method " + method + " on " + path;
            // A method with one parameter gets its argument built by Argument. With no text, that
            // parameter must be optional, and its default is passed.
            object[] args = m.GetParameters().Length == 0 ? null : new[] { Argument(m.GetParameters()[0], arg) };
            // Comparing Engine.Errors before and after tells whether the game logged an exception
            // during the call or the frame after it.
            int errors = Engine.Errors.Count;
            // An exception from the called method arrives wrapped. The inner one is written to
            // stderr and its message returned, and in that case no frame runs.
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); return "pressed " + path + " " + method + ": " + e.InnerException.Message; }
            // One frame lets the press take effect before the answer is given.
            Engine.Frame(FrameLength);
            return "pressed " + path + " " + method + (Engine.Errors.Count > errors ? " (the game threw, see above)" : "");
        }

        static object Argument(ParameterInfo p, string arg)
        {
            // Reached without text only for an optional parameter, whose declared default is used.
            if (arg == null) return p.DefaultValue;
            Type t = p.ParameterType;
            // A GameObject argument is typed as a path for Find, and it is null when nothing
            // matches.
            if (t == typeof(GameObject)) return Find(arg);
            // Enum names are parsed case-sensitively, exactly as typed.
            if (t.IsEnum) return Enum.Parse(t, arg);
            // An Item argument is an integer id handed to the scene's ItemMaster.GetItem.
            if (t == typeof(Item)) return UnityEngine.Object.FindObjectOfType<ItemMaster>().GetItem(int.Parse(arg));
            // Anything else goes through Convert with the invariant culture, so "1.5" reads as one
            // and a half on any locale.
            return Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
        }

        /// <summary>A finger dragging a scrolled list sideways: the named UI element moves by dx pixels.</summary>
        public static string Drag(string path, float dx)
        {
            GameObject go = Find(path);
            // A plain Transform, or no object at all, gives null here and the error text below.
            var rt = go == null ? null : go.transform as RectTransform;
            if (rt == null) return "no UI element " + path;
            // Moves the element directly, with no input events. The frame that follows lets
            // scripts see the new position, and null means Execute prints nothing.
            rt.anchoredPosition += new Vector2(dx, 0);
            Engine.Frame(FrameLength);
            return null;
        }

        /// <summary>The swing angle that points the muzzle, where it is now, at the upper half of the target's body.</summary>
        public static float AimAngle(WeaponController weapon, EnemyController target)
        {
            Vector2 from = weapon.injectionPoint.position;
            Bounds body = target.player.GetComponent<BoxCollider2D>().bounds;
            // Aims half the half-height above the collider's centre. For a box 0.22 high centred
            // at y 1.11, extents.y is 0.11, so the aim point is 1.11 + 0.055 = 1.165.
            Vector2 to = body.center + new Vector3(0, body.extents.y / 2);
            // Abs on the horizontal distance makes the result the same on either side of the
            // target. It ranges from 90 (straight up) through 0 (level) to -90 (straight down).
            return Mathf.Atan2(to.y - from.y, Mathf.Abs(to.x - from.x)) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Recurses up to the root, so the best-score label on the title panel prints as
        /// Canvas/PanelTitle/BestScore.
        /// </summary>
        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        /// <summary>
        /// Two decimals with a dot on every locale: 3 prints as 3.00.
        /// </summary>
        static string F(float v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }

        /// <summary>What the screen shows: game status, score, coins, stage, hero and target, panels and texts.</summary>
        public static string Show()
        {
            var s = new StringBuilder();
            // Either lookup can come back empty, for example in the first scene. The Unity
            // object-to-bool checks on cm, cam and gm let each part of the output drop out.
            var gm = UnityEngine.Object.FindObjectOfType<GameMaster>();
            var cm = UnityEngine.Object.FindObjectOfType<CoinMaster>();
            Camera cam = Camera.main;
            s.AppendLine("scene " + SceneManager.GetActiveScene().name + " | coins " + (cm ? cm.GetCoinCount().ToString() : "-")
                + (cam ? " | camera (" + F(cam.transform.position.x) + ", " + F(cam.transform.position.y) + ") size " + F(cam.orthographicSize) : ""));
            if (gm)
            {
                // Only the first stage text is printed. Scenes wires the title panel's StageText
                // as index 0.
                s.AppendLine("status " + gm.GetStatus() + " | score " + gm.scoreTxt.text + " | " + gm.stageNoText[0].text);
                PlayerController pc = gm.pc;
                var weapon = pc.GetComponentInChildren<WeaponController>();
                Vector3 hero = pc.player.transform.position;
                // localEulerAngles.z is reported in 0 to 360, while AimAngle gives -90 to 90. A
                // weapon showing 350 deg points at -10.
                s.AppendLine("hero (" + F(hero.x) + ", " + F(hero.y) + ") facing " + pc.direct + " " + pc.status
                    + (weapon ? ", weapon " + F(weapon.transform.localEulerAngles.z) + " deg" : ""));
                EnemyController ec = gm.ec;
                // Printed only while the game has a current target.
                if (ec)
                {
                    Vector3 e = ec.player.transform.position;
                    s.AppendLine("target " + ec.name + " (" + F(e.x) + ", " + F(e.y) + ") " + ec.status + (ec.isBoss ? " boss" : "")
                        + (weapon ? ", seen at " + F(AimAngle(weapon, ec)) + " deg from the muzzle" : ""));
                }
            }
            var bgm = UnityEngine.Object.FindObjectOfType<BgmController>();
            // The music source is kept so the sound listing below can leave it out.
            AudioSource music = bgm ? bgm.GetComponent<AudioSource>() : null;
            if (music && music.clip != null)
                s.AppendLine("music " + music.clip.name + (music.isPlaying ? " playing" : " stopped") + (music.loop ? " loop" : "") + " pitch " + F(music.pitch));
            // One line of device-side effects: volume, ad counts, vibrations, scheduled reminders
            // with their delays, and the scores reported to the leaderboard.
            s.AppendLine("device: volume " + F(AudioListener.volume) + " | banners " + GoogleMobileAds.Api.MobileAds.ShowingBanners + " | interstitials shown " + GoogleMobileAds.Api.MobileAds.ShownInterstitials
                + " | videos shown " + GoogleMobileAds.Api.MobileAds.ShownRewardedVideos + " | vibrations " + Handheld.vibrations + " | reminders " + string.Join("; ", UniLocalNotification.Scheduled.Select(r => r.delaySeconds + " s " + r.message))
                + " | leaderboard " + string.Join(", ", Social.reported.Select(r => r.Key + " " + r.Value)));
            // Lists every other source that is playing or has one-shots recorded. For one-shots,
            // only the latest clip's name is given, together with the count.
            foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a != music && (a.isPlaying || a.oneShots.Count > 0)))
                s.AppendLine("  " + PathOf(a.transform) + " sound " + (a.isPlaying ? a.clip.name + (a.loop ? " loop" : "") : a.oneShots.Last().name + " (one-shot " + a.oneShots.Count + ")") + " pan " + F(a.panStereo));
            foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
                s.AppendLine("  " + PathOf(slider.transform) + " slider " + F(slider.value));
            // Any Image with children counts as a panel, so a bare picture such as StageGauge is
            // left out.
            var panels = UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.transform.childCount > 0).Select(i => PathOf(i.transform));
            s.AppendLine("panels: " + string.Join(", ", panels));
            // For each Animator on a button, every bool parameter that is on, written as "path
            // name". The line is dropped when no such bool is on.
            var lit = UnityEngine.Object.FindObjectsOfType<Animator>().Where(a => a.GetComponent<Button>() != null).SelectMany(a => a.BoolsOn.Select(b => PathOf(a.transform) + " " + b));
            if (lit.Any()) s.AppendLine("buttons animated: " + string.Join(", ", lit));
            // Newlines are escaped so each text stays on one line. Any colour other than white is
            // printed after it.
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                s.AppendLine("  " + PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n") + (t.color != Color.white ? " (colour " + t.color + ")" : ""));
            // TrimEnd drops the newline that the last AppendLine left.
            return s.ToString().TrimEnd();
        }

        /// <summary>Runs one typed command and answers what it printed.</summary>
        public static string Execute(string line)
        {
            // A null separator array with RemoveEmptyEntries splits on any run of whitespace, so "
            // hold   2 " gives "hold" and "2".
            string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with '#' answer null, which Program prints as
            // nothing.
            if (w.Length == 0 || w[0].StartsWith("#")) return null;
            switch (w[0])
            {
                // wait, hold and key read w[1] without checking it, so one of these commands
                // without its argument throws out of Execute.
                case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); return null;
                case "tap": Tap(); return null;
                case "hold": Hold(float.Parse(w[1], CultureInfo.InvariantCulture)); return null;
                case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); return null;
                case "pause": Pause(true); return null;
                case "resume": Pause(false); return null;
                // Words after the method name are joined back with single spaces, so "press P M
                // big sword" passes the text "big sword".
                case "press": return w.Length < 3 ? "usage: press <object path> <Method> [arg]" : Press(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                case "show": return Show();
                case "drag": return w.Length < 3 ? "usage: drag <object path> <dx>" : Drag(w[1], float.Parse(w[2], CultureInfo.InvariantCulture));
                default: return "unknown command " + w[0] + " (wait <s>, tap, hold <s>, key <KeyCode>, pause, resume, press <path> <Method> [arg], show)";
            }
        }
    }
}
