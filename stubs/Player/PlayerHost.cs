// Stands in for the Unity player (the host's part): starts the first scene, runs frames and plays the user's input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public sealed class PlayerHost : IDisposable
    {
        public const string Help =
@"commands, one a line; each command is followed by one frame (1/30 s of game time), 'frames N' by N:
  frames N          run N frames
  click PATH        a pointer click (down, up, click) on an active object: its path as 'show' prints it, the end
                    of that path, or its name, naming one object (PATH#2 for the second of the same path);
                    on a 3D object that no UI element takes (a collider), a tap (FingerGestures' OnTap)
  press PATH        a pointer held down on an object (a button the game reads while it is held)
  release [PATH]    the held pointer let go over that object (up, and a click if it is the pressed object)
  type PATH TEXT    set the text of the InputField at PATH (or under it)
  key NAME          press a key (a KeyCode name) for one frame
  show              every active object's path, with the text of its Text components (and '(off-screen)' where
                    the game has moved a canvas out of sight)
  log               the game's log lines since the last 'log'
  help              this text
  quit              stop";

        private readonly List<string> _log = new List<string>();
        private readonly TextWriter _out;
        private bool _quitRequested;

        public PlayerHost(TextWriter output)
        {
            _out = output ?? TextWriter.Null;
            Application.logMessageReceived += OnLog;
            Application.quitting += OnQuitting;
        }

        public bool QuitRequested => _quitRequested;

        // server: the base address the login scene's setting points at (GlobalConstant.SERVER_LOCAL, read with isLocal);
        // account: what the sign-in stand-ins hand back (env GAME_ACCOUNT); patch: LoginScene.isPatch, with the update XML
        // (GlobalConstant.PATCH_UPDATE_URL) on that server; debugRace: the race scene first, with RaceScene.isDebug.
        public void Launch(string server, string account, bool patch, bool debugRace = false)
        {
            if (!string.IsNullOrEmpty(server))
                GlobalConstant.SERVER_LOCAL = server.TrimEnd('/');
            Environment.SetEnvironmentVariable("GAME_ACCOUNT", string.IsNullOrEmpty(account) ? null : account);
            Scenes.Patch = patch;
            if (patch)
                GlobalConstant.PATCH_UPDATE_URL = GlobalConstant.SERVER_LOCAL + "/patch/update.xml";
            Scenes.DebugRace = debugRace;
            Scenes.Install();
            Application.LoadLevel(debugRace ? "GameDemo" : Scenes.First);
        }

        // Runs one command line; false when the player should stop.
        public bool Execute(string line)
        {
            line = (line ?? string.Empty).Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) return true;
            string cmd = line, rest = string.Empty;
            int sp = line.IndexOf(' ');
            if (sp > 0)
            {
                cmd = line.Substring(0, sp);
                rest = line.Substring(sp + 1).Trim();
            }
            int frames = 1;
            switch (cmd.ToLowerInvariant())
            {
                case "quit":
                    Quit();
                    return false;
                case "frames":
                    if (!int.TryParse(rest, out frames) || frames < 1)
                    {
                        _out.WriteLine("frames: a positive number is needed");
                        frames = 1;
                    }
                    break;
                case "click":
                    Click(rest);
                    break;
                case "press":
                    Press(rest);
                    break;
                case "release":
                    Release(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "key":
                    if (Enum.TryParse(rest, true, out KeyCode key)) Input.PressKey(key);
                    else _out.WriteLine("key: no KeyCode named '" + rest + "'");
                    break;
                case "show":
                    _out.Write(Show());
                    break;
                case "log":
                    _out.Write(TakeLog());
                    break;
                case "help":
                    _out.WriteLine(Help);
                    break;
                default:
                    _out.WriteLine("unknown command '" + cmd + "' (help lists them)");
                    break;
            }
            Frames(frames);
            return !_quitRequested;
        }

        public void Frames(int n)
        {
            for (int i = 0; i < n && !_quitRequested; i++)
            {
                try { Engine.Step(1); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Unity sends OnApplicationQuit to every object before the player stops, and then writes PlayerPrefs to disk.
        public void Quit()
        {
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                if (t && t.parent == null)
                    t.BroadcastMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
            PlayerPrefs.Save();
            _quitRequested = true;
        }

        // ---- input ----

        public bool Click(string path) => Press(path) && (_held == null || Release(path));

        private PointerEventData _held;

        public bool Press(string path)
        {
            GameObject go = Find(path);
            if (go == null) return false;
            EventSystem es = EventSystem.current;
            if (es == null)
            {
                _out.WriteLine("click: no event system is enabled (the game has input off); nothing happens");
                return false;
            }
            // What Unity's input module does for a press and release over one object.
            var data = new PointerEventData(es)
            {
                pointerId = -1,
                position = go.transform.position,
                pointerEnter = go,
                clickCount = 1,
            };
            data.pressPosition = data.position;
            // Unlike Unity's input module, the target is the named object itself rather than a
            // raycast hit, so UI drawn over it does not intercept the press. position is the
            // transform's position, not a pointer point. No pointer enter or exit, deselect or
            // initializePotentialDrag event is sent.
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            _held = pressed != null ? data : null;
            if (pressed == null && TapRecognizer.Tap(go))
                return true;                                // a tap on the 3D world (FingerGestures)
            if (pressed == null)
                _out.WriteLine("click: nothing at " + PathOf(go) + " or above it takes a click");
            return pressed != null;
        }

        public bool Release(string path)
        {
            PointerEventData data = _held;
            GameObject go = string.IsNullOrEmpty(path) ? data?.pointerEnter : Find(path);
            _held = null;
            if (go == null || data == null) return false;
            GameObject pressed = data.pointerPress;
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            if (pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            return true;
        }

        private void Type(string args)
        {
            int sp = args.IndexOf(' ');
            string path = sp < 0 ? args : args.Substring(0, sp);
            string text = sp < 0 ? string.Empty : args.Substring(sp + 1);
            GameObject go = Find(path);
            if (go == null) return;
            InputField field = go.GetComponent<InputField>() ?? go.GetComponentInChildren<InputField>();
            if (field == null)
            {
                _out.WriteLine("type: no InputField at " + PathOf(go));
                return;
            }
            // This sets the whole text as InputField's text property does, so onValueChanged fires
            // but onEndEdit and submit, which real typing ends with, do not.
            field.text = text;
        }

        // An active object by its full path, by the end of its path, or by its name; it must be the only match.
        // Objects with the same path (clones in a list) are told apart as `show` prints them: PATH#2, PATH#3, ...
        public GameObject Find(string path)
        {
            path = (path ?? string.Empty).Trim().Trim('/');
            int nth = 0;
            int hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth) && nth >= 1) path = path.Substring(0, hash);
            else nth = 0;
            if (path.Length == 0)
            {
                _out.WriteLine("no object named");
                return null;
            }
            var exact = new List<GameObject>();
            var matches = new List<GameObject>();
            var paths = new HashSet<string>();
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                string p = PathOf(t.gameObject);
                if (p == path) exact.Add(t.gameObject);
                else if (p.EndsWith("/" + path, StringComparison.Ordinal))
                {
                    matches.Add(t.gameObject);
                    paths.Add(p);
                }
            }
            if (exact.Count > 0)
            {
                matches = exact;
                paths.Clear();
                paths.Add(path);
            }
            if (paths.Count == 1 && (matches.Count == 1 ? nth <= 1 : nth >= 1 && nth <= matches.Count))
                return matches[Math.Max(nth, 1) - 1];
            if (matches.Count == 0) _out.WriteLine("no active object '" + path + "'");
            else if (paths.Count == 1) _out.WriteLine("'" + path + "' names " + matches.Count + " active objects: add #1 .. #" + matches.Count);
            else
            {
                _out.WriteLine("'" + path + "' names " + matches.Count + " active objects:");
                foreach (GameObject m in matches) _out.WriteLine("  " + PathOf(m));
            }
            return null;
        }

        // ---- output ----

        // One line per active object, in hierarchy order: its path (#n from the second object of the same path on), then
        // the text of its enabled Text components; "(off-screen)" where the game has moved the canvas out of sight.
        public string Show()
        {
            var sb = new StringBuilder();
            var seen = new Dictionary<string, int>();
            var offScreen = new HashSet<Transform>();
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                string path = PathOf(t.gameObject);
                seen.TryGetValue(path, out int n);
                seen[path] = ++n;
                sb.Append(path);
                if (n > 1) sb.Append('#').Append(n);
                string sep = ": ";
                foreach (Text text in t.GetComponents<Text>())
                {
                    if (!text.enabled) continue;
                    sb.Append(sep).Append(OneLine(text.text));
                    sep = " | ";
                }
                // The game hides a canvas by moving it to GlobalConstant.AnchoredHidenPosition.
                if ((t.parent != null && offScreen.Contains(t.parent)) ||
                    (t is RectTransform rt && (rt.anchoredPosition - GlobalConstant.AnchoredHidenPosition).sqrMagnitude < 1f))
                {
                    offScreen.Add(t);
                    sb.Append("  (off-screen)");
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        public string TakeLog()
        {
            var sb = new StringBuilder();
            lock (_log)
            {
                foreach (string l in _log) sb.Append(l).Append('\n');
                _log.Clear();
            }
            return sb.ToString();
        }

        public static string PathOf(GameObject go)
        {
            var sb = new StringBuilder(go.name);
            for (Transform p = go.transform.parent; p != null; p = p.parent)
                sb.Insert(0, p.name + "/");
            return sb.ToString();
        }

        private static string OneLine(string s) => (s ?? string.Empty).Replace("\r", "").Replace("\n", "\\n");

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            string line = type == LogType.Log ? condition : type + ": " + condition;
            if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
                line += " @ " + OneLine(stackTrace.Split('\n')[0].Trim());
            lock (_log) _log.Add(OneLine(line));
        }

        private void OnQuitting()
        {
            PlayerPrefs.Save();
            _quitRequested = true;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Application.quitting -= OnQuitting;
        }
    }
}
