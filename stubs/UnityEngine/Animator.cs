// Stands in for Unity's Animator. The start gives each animator its states in place of the
// controller asset; a state plays while its bool is set, sends its timed events to the behaviours
// on the animator's object as animation events do, and OnAnimatorIK goes out each frame per layer.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftFoot,
        RightFoot,
        LeftHand,
        RightHand
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }

    public class Animator : Behaviour
    {
        private class State
        {
            public int layer;
            public string name;
            public string startBool;
            public float length;
            public AnimationEvent[] events;
        }

        private class Playing
        {
            public State state;
            public float time;
            public int eventsSent;
        }

        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly List<State> states = new List<State>();
        private readonly Dictionary<int, Playing> playing = new Dictionary<int, Playing>();
        private readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        private readonly Dictionary<AvatarIKGoal, float> ikWeights = new Dictionary<AvatarIKGoal, float>();
        private int layerCount = 1;

        /// <summary>
        /// Host side: a state of the controller, started by its bool, with events sorted by time.
        /// </summary>
        public void AddState(int layer, string name, string startBool, float length, params AnimationEvent[] events)
        {
            List<AnimationEvent> sorted = new List<AnimationEvent>(events);
            sorted.Sort((a, b) => a.time.CompareTo(b.time));
            states.Add(new State { layer = layer, name = name, startBool = startBool, length = length, events = sorted.ToArray() });
            layerCount = System.Math.Max(layerCount, layer + 1);
        }

        public void SetBool(string name, bool value)
        {
            // Any name is stored and later read back; Unity only sets parameters its controller
            // defines.
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            // An unset bool reads false without a message; Unity's Animator logs a warning for a
            // parameter its controller lacks.
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // With no state playing on the layer the name is null, so IsName is false for every
            // name, while a Unity layer always has a current state.
            return new AnimatorStateInfo { stateName = playing.TryGetValue(layerIndex, out Playing p) ? p.state.name : null };
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
            // IK goals and weights are only stored here and move nothing.
            ikPositions[goal] = goalPosition;
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
            ikWeights[goal] = value;
        }

        internal static void StepAll()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Animator anim = go.GetComponent<Animator>();
                if (anim != null && anim.enabled && go.activeInHierarchy && !Engine.Doomed(anim))
                {
                    anim.Step();
                }
            }
        }

        private void Step()
        {
            for (int layer = 0; layer < layerCount; layer++)
            {
                if (playing.TryGetValue(layer, out Playing p))
                {
                    p.time += Time.deltaTime;
                }
                else
                {
                    State next = states.Find(s => s.layer == layer && GetBool(s.startBool));
                    if (next == null)
                    {
                        continue;
                    }
                    p = new Playing { state = next };
                    playing[layer] = p;
                }
                while (p.eventsSent < p.state.events.Length && p.state.events[p.eventsSent].time <= p.time + 1e-4f)
                {
                    AnimationEvent e = p.state.events[p.eventsSent++];
                    Engine.SendToObject(gameObject, e.functionName, e.stringParameter);
                }
                if (p.time >= p.state.length && !GetBool(p.state.startBool))
                {
                    playing.Remove(layer);
                }
            }
            for (int layer = 0; layer < layerCount; layer++)
            {
                Engine.SendToObject(gameObject, "OnAnimatorIK", layer, true);
            }
        }
    }
}
