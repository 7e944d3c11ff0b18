// Stand-in for the game engine's Animator (UnityEngine): parameters by hash, a current state per
// layer that the host plays (there is no animation controller), the state machine behaviours the
// host adds for a state, and IK and look-at settings kept for reading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    public enum HumanBodyBones { RightShoulder }

    public enum AvatarIKGoal { LeftHand, RightHand }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        [NonSerialized] readonly HashSet<int> _triggers = new HashSet<int>();
        [NonSerialized] readonly Dictionary<int, string> _states = new Dictionary<int, string>();
        readonly Dictionary<string, List<StateMachineBehaviour>> _behaviours = new Dictionary<string, List<StateMachineBehaviour>>();

        public Dictionary<HumanBodyBones, Transform> bones = new Dictionary<HumanBodyBones, Transform>();

        // The IK goals' positions, rotations and weights ("position", "rotation", "positionWeight",
        // "rotationWeight"), and the look-at weight and position.
        [NonSerialized] public readonly Dictionary<(AvatarIKGoal, string), object> ik = new Dictionary<(AvatarIKGoal, string), object>();
        [NonSerialized] public float lookAtWeight;
        [NonSerialized] public Vector3 lookAtPosition;

        // A stable hash, the same in every run.
        public static int StringToHash(string name)
        {
            int hash = unchecked((int)2166136261);
            foreach (char c in name) hash = unchecked((hash ^ c) * 16777619);
            return hash;
        }

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => _floats[id] = value;

        // Eases toward the value, the more so the longer deltaTime is against dampTime.
        public void SetFloat(int id, float value, float dampTime, float deltaTime) =>
            _floats[id] = Mathf.Lerp(GetFloat(id), value, dampTime > 0 ? deltaTime / dampTime : 1);

        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out float value) ? value : 0;
        public void SetBool(int id, bool value) => _bools[id] = value;
        public bool GetBool(int id) => _bools.TryGetValue(id, out bool value) && value;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => _triggers.Add(id);
        public void ResetTrigger(int id) => _triggers.Remove(id);
        public bool IsTriggerSet(string name) => _triggers.Contains(StringToHash(name));

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = _states.TryGetValue(layerIndex, out string state) ? state : "Idle" };

        public void AddStateBehaviour(string state, StateMachineBehaviour behaviour)
        {
            if (!_behaviours.ContainsKey(state)) _behaviours[state] = new List<StateMachineBehaviour>();
            _behaviours[state].Add(behaviour);
        }

        // Leaves the layer's state, then enters the new one, telling their behaviours.
        public void Play(string stateName, int layer = 0)
        {
            AnimatorStateInfo previous = GetCurrentAnimatorStateInfo(layer);
            foreach (StateMachineBehaviour behaviour in behavioursOf(previous.state)) behaviour.OnStateExit(this, previous, layer);
            _states[layer] = stateName;
            foreach (StateMachineBehaviour behaviour in behavioursOf(stateName)) behaviour.OnStateEnter(this, GetCurrentAnimatorStateInfo(layer), layer);
        }

        List<StateMachineBehaviour> behavioursOf(string state) =>
            _behaviours.TryGetValue(state, out List<StateMachineBehaviour> list) ? list : new List<StateMachineBehaviour>();

        public Transform GetBoneTransform(HumanBodyBones bone) => bones.TryGetValue(bone, out Transform t) ? t : null;

        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ik[(goal, "positionWeight")] = value;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) => ik[(goal, "position")] = position;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ik[(goal, "rotationWeight")] = value;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) => ik[(goal, "rotation")] = rotation;

        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
    }
}
