// Stand-in for Unity's audio (AudioSource, AudioClip, AudioListener): playing state only, no sound; a source logs the clip it plays, stops or mutes.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; } = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float volume = 1f, pitch = 1f;
		public bool isPlaying { get; private set; }
		public float time { get; set; }
		bool muted;
		public bool mute { get { return muted; } set { if (isPlaying && value != muted) Debug.Log("AudioSource: " + clip.name + (value ? " muted" : " unmuted")); muted = value; } }
		/// <summary>
		/// isPlaying stays true past the clip's end until Stop or Pause; Unity clears it once an
		/// unlooped clip finishes.
		/// </summary>
		public void Play() { isPlaying = clip != null; if (isPlaying) Debug.Log("AudioSource: plays " + clip.name + (muted ? " (muted)" : "")); }
		public void Play(ulong delay) { Play(); }
		public void Stop() { if (isPlaying) Debug.Log("AudioSource: stops " + clip.name); isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
