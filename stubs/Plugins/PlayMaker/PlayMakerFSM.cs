// Stand-in for PlayMaker (PlayMakerFSM): SendEvent drives a plain state chart read from a Resources text file.
//
// Chart file: <Resources>/<chartPath>.txt, named by the component's `chartPath` field (set by the prefab or scene entry).
// One statement a line; blank lines and lines starting with '#' are ignored:
//   state NAME [-> Method]     a state; entering it calls Method on the FSM's GameObject by SendMessage.
//                              The first state line is the start state, entered when the FSM starts (its Start,
//                              or the first SendEvent if that comes earlier).
//   event EVENT: FROM -> TO    EVENT sent while in state FROM leads to state TO; FROM may be `*` (from any state,
//                              PlayMaker's global transition). An event with no transition from the current state is ignored.
//                              FINISHED is PlayMaker's own event: sent as soon as the state's method has run (its actions
//                              are done), if the machine is still in that state.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public string chartPath;

    private readonly Dictionary<string, string> _stateMethods = new Dictionary<string, string>();
    private readonly Dictionary<string, string> _transitions = new Dictionary<string, string>();
    private string _startState;
    private string _activeState;
    private bool _started;

    private void Start()
    {
        StartFsm();
    }

    public void SendEvent(string eventName)
    {
        StartFsm();
        if (_activeState == null) return;
        if (_transitions.TryGetValue(_activeState + "\n" + eventName, out string to) || _transitions.TryGetValue("*\n" + eventName, out to))
            EnterState(to);
    }

    private void StartFsm()
    {
        if (_started) return;
        _started = true;
        TextAsset chart = string.IsNullOrEmpty(chartPath) ? null : Resources.Load(chartPath) as TextAsset;
        if (chart == null)
        {
            Debug.LogError("PlayMakerFSM on " + name + ": state chart '" + chartPath + "' not found");
            return;
        }
        Parse(chart.text);
        if (_startState != null) EnterState(_startState);
    }

    private void Parse(string text)
    {
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line.StartsWith("state "))
            {
                string[] parts = line.Substring(6).Split(new[] { "->" }, 2, StringSplitOptions.None);
                string state = parts[0].Trim();
                _stateMethods[state] = parts.Length > 1 ? parts[1].Trim() : null;
                if (_startState == null) _startState = state;
            }
            else if (line.StartsWith("event "))
            {
                int colon = line.IndexOf(':');
                string[] parts = colon < 0 ? null : line.Substring(colon + 1).Split(new[] { "->" }, 2, StringSplitOptions.None);
                if (parts == null || parts.Length < 2) throw new FormatException("PlayMaker chart " + chartPath + ": bad line '" + line + "'");
                _transitions[parts[0].Trim() + "\n" + line.Substring(6, colon - 6).Trim()] = parts[1].Trim();
            }
            else
            {
                throw new FormatException("PlayMaker chart " + chartPath + ": bad line '" + line + "'");
            }
        }
        foreach (KeyValuePair<string, string> t in _transitions)
        {
            string from = t.Key.Substring(0, t.Key.IndexOf('\n'));
            if ((from != "*" && !_stateMethods.ContainsKey(from)) || !_stateMethods.ContainsKey(t.Value))
                throw new FormatException("PlayMaker chart " + chartPath + ": event " + t.Key.Substring(from.Length + 1) + " names an unknown state");
        }
    }

    private void EnterState(string state)
    {
        string method = _stateMethods[state];
        _activeState = state;
        if (!string.IsNullOrEmpty(method)) gameObject.SendMessage(method);
        if (_activeState == state && _transitions.TryGetValue(state + "\nFINISHED", out string next))
            EnterState(next);
    }
}
