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

        public AnimationClipPair[] clips => OriginalClips.Select(c => new AnimationClipPair { originalClip = c }).ToArray();
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        // Matches the state's name or its "Layer.State" path.
        public bool IsName(string name) => state != null && name != null && Short(name) == Short(state);

        static string Short(string path) => path.Substring(path.LastIndexOf('.') + 1);
    }

    // Keeps its parameters and, per layer, the state that Play last entered. There is no state machine:
    // parameters and triggers change no state, and states change at once (never in transition).
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);

        // Layer -1 means the first layer.
        public void Play(string stateName, int layer, float normalizedTime) => states[layer < 0 ? 0 : layer] = stateName;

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
            AnimationState s = this[animation];
            playing = s.clip.name;
            return true;
        }
    }
}
