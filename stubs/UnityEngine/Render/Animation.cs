// Stand-in for the Unity engine: Animator (Mecanim), legacy Animation and clips (part of stubs/UnityEngine).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Motion : Object { }

    // A blank clip: no curves, length 0 (the stand-in has no animation data).
    public class AnimationClip : Motion
    {
        internal float length;

        public AnimationClip() { }
    }

    public class RuntimeAnimatorController : Object
    {
        // The controller's own clips (none without animation data).
        internal virtual AnimationClip[] OriginalClips => new AnimationClip[0];

        public RuntimeAnimatorController() { }
    }

    public class AnimationClipPair
    {
        public AnimationClip originalClip;
    }

    // Stands for its base controller with some clips swapped, by original clip name.
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override AnimationClip[] OriginalClips =>
            runtimeAnimatorController != null ? runtimeAnimatorController.OriginalClips : new AnimationClip[0];

        // The override set for the original clip of that name, else the original clip.
        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out AnimationClip c) ? c : OriginalClips.FirstOrDefault(o => o != null && o.name == name);
            set
            {
                if (value == null) overrides.Remove(name);
                else overrides[name] = value;
            }
        }

        /// <summary>
        /// Pairs here carry only the original clip, while Unity's pairs also give the override clip
        /// set for it.
        /// </summary>
        public AnimationClipPair[] clips => OriginalClips.Select(c => new AnimationClipPair { originalClip = c }).ToArray();
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        // Matches the state's name or its "Layer.State" path.
        public bool IsName(string name) => state != null && name != null && Short(name) == Short(state);

        /// <summary>
        /// Dropping everything up to the last dot lets "A.Idle" match a state "B.Idle" here; Unity
        /// compares the full path, so there the wrong layer fails.
        /// </summary>
        static string Short(string path) => path.Substring(path.LastIndexOf('.') + 1);
    }

    // Keeps its parameters and, per layer, the state that Play last entered; states change at once (never in
    // transition). The controller's state machine, where a job needs it, is a plain chart under Resources named by
    // chartPath (set by the prefab), one rule a line ('#' comments):
    //   when PARAM VALUE -> STATE [: SECONDS EVENT]
    // setting PARAM to VALUE (int, or true/false) enters STATE on the first layer (Mecanim's Any State transition);
    // SECONDS of animation later (times speed) the clip's animation event EVENT is sent to the Animator's object;
    //   when play STATE -> STATE [: SECONDS EVENT]     the same for a state entered by Play.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public string chartPath;

        List<string[]> rules;
        string pendingEvent;
        float eventAt, stateTime;

        // A trigger enters its state again even from that state (Any State's transition to itself).
        public void SetTrigger(string name) => Set(name, true, true);
        public void SetBool(string name, bool value) => Set(name, value);
        public void SetInteger(string name, int value) => Set(name, value);

        void Set(string name, object value, bool trigger = false)
        {
            parameters[name] = value;
            if (rules == null) rules = ReadChart();
            string v = value is bool b ? (b ? "true" : "false") : value.ToString();
            foreach (string[] r in rules)
                if (r[0] == name && r[1] == v && (trigger || !GetCurrentAnimatorStateInfo(0).IsName(r[2])))
                {
                    states[0] = r[2];
                    stateTime = 0f;
                    pendingEvent = r.Length > 4 ? r[4] : null;
                    eventAt = r.Length > 4 ? float.Parse(r[3], System.Globalization.CultureInfo.InvariantCulture) : 0f;
                    break;
                }
        }

        List<string[]> ReadChart()
        {
            var list = new List<string[]>();
            if (string.IsNullOrEmpty(chartPath)) return list;
            if (!(Resources.Load(chartPath) is TextAsset chart))
            {
                Debug.LogError("Animator on " + name + ": chart '" + chartPath + "' not found");
                return list;
            }
            foreach (string raw in chart.text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (!line.StartsWith("when ")) throw new System.FormatException("Animator chart " + chartPath + ": bad line '" + line + "'");
                string[] arrow = line.Substring(5).Split(new[] { "->" }, 2, System.StringSplitOptions.None);
                string[] cond = arrow[0].Trim().Split(' ');
                string[] target = arrow[1].Split(':');
                var rule = new List<string> { cond[0], cond[1], target[0].Trim() };
                if (target.Length > 1) rule.AddRange(target[1].Trim().Split(' '));
                list.Add(rule.ToArray());
            }
            return list;
        }

        void Update()
        {
            if (pendingEvent == null) return;
            stateTime += Time.deltaTime * speed;
            if (stateTime < eventAt) return;
            string e = pendingEvent;
            pendingEvent = null;
            Messages.Send(gameObject, e, null, false, SendMessageOptions.RequireReceiver);
        }

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);

        // Layer -1 means the first layer.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            states[layer < 0 ? 0 : layer] = stateName;
            if (layer > 0) return;
            if (rules == null) rules = ReadChart();
            string[] r = rules.Find(x => x[0] == "play" && x[1] == stateName);
            pendingEvent = r != null && r.Length > 4 ? r[4] : null;
            eventAt = pendingEvent != null ? float.Parse(r[3], System.Globalization.CultureInfo.InvariantCulture) : 0f;
            stateTime = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo(states.TryGetValue(layerIndex, out string s) ? s : null);

        public bool IsInTransition(int layerIndex) => false;

        // Leaves the recorder's playback mode, which the stand-in never enters.
        public void StopPlayback() { }
    }

    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip) { this.clip = clip; }

        public AnimationClip clip { get; }
        public float length => clip.length;
    }

    // Legacy animation. Without animation data every state name asked for gets a blank clip of that name
    // (as Resources hands out blank art), so Play(name) and this[name] always find their state.
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                if (states.TryGetValue(name, out AnimationState s)) return s;
                s = states[name] = new AnimationState(clip != null && clip.name == name ? clip : new AnimationClip { name = name });
                return s;
            }
        }

        public bool Play()
        {
            if (clip == null) return false;
            return Play(clip.name);
        }

        public bool Play(string animation)
        {
            playing = this[animation].clip.name;
            return true;
        }
    }
}
