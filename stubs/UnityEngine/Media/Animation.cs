// Engine stand-in (UnityEngine): Animator and the legacy Animation, state only (they remember what was last played), written from this game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Animator : Behaviour
	{
		PropertyList parameters = new PropertyList();
		List<float> layerWeights = new List<float> { 1f };

		// For the host: the state last passed to Play and the trigger last set.
		public string lastPlayed, lastTrigger;
		public float speed { get; set; } = 1f;

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { lastPlayed = stateName; }
		public void StopPlayback() { }
		public void SetTrigger(string name) { lastTrigger = name; parameters.Set(name, true); }
		public void SetBool(string name, bool value) { parameters.Set(name, value); }
		public void SetFloat(string name, float value) { parameters.Set(name, value); }
		public float GetFloat(string name) { return parameters.Get(name, 0f); }
		public void SetLayerWeight(int layer, float weight) { while (layerWeights.Count <= layer) layerWeights.Add(0f); layerWeights[layer] = weight; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	// Serializable so that Instantiate gives each copy of an Animation its own states.
	[Serializable]
	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public bool enabled { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	// Play marks a state as playing until Stop (an unknown name gets a state with no clip); nothing is sampled.
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		// For the host: the name last passed to Play or CrossFade.
		public string lastPlayed;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		void Awake() { if (playAutomatically && clip) Play(); }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { name = newName });
			s.clip = clip; s.wrapMode = clip ? clip.wrapMode : WrapMode.Default;
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public bool Play() { if (!clip) return false; if (this[clip.name] == null) AddClip(clip, clip.name); return Play(clip.name); }
		public bool Play(string animation)
		{
			lastPlayed = animation;
			AnimationState s = this[animation];
			if (s == null) states.Add(s = new AnimationState { name = animation });
			foreach (AnimationState other in states) other.enabled = false;
			s.enabled = true; s.time = 0f;
			return s.clip;
		}
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
	}
}
