// Stand-in for the Unity engine, which can't be had here: Animation plays named placeholder clips
// that have a length and no keys, with only the members that src/, example/ and tests/ call.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AnimationClip : Object {
		public float length;
	}

	public sealed class Animation : Behaviour {
		Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
		string _playing;
		double _end;

		/// <summary>
		/// The default clip: the first one added unless set.
		/// </summary>
		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName) {
			_clips[newName] = clip;
			this.clip = this.clip ?? clip;
		}

		/// <summary>
		/// Starts the named clip unless it is already playing; an unknown name does nothing.
		/// </summary>
		public void Play(string name) {
			AnimationClip c;
			if(_clips.TryGetValue(name, out c) && !(isPlaying && _playing == name)) {
				_playing = name;
				_end = Time.now + c.length;
			}
		}

		public void Stop() {
			_playing = null;
		}

		/// <summary>
		/// True until the clip's length has passed in scaled time.
		/// </summary>
		public bool isPlaying { get { return _playing != null && Time.now < _end - Host.Epsilon; } }

		internal string Playing { get { return isPlaying ? _playing : null; } }
	}
}
