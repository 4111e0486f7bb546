using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds loaded from Resources (kept until ExplicitUnload) through the given AudioSource, or
/// through one of its own when none is given.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public bool soundEnabled = true;
	public bool musicEnabled = true;

	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	private List<AudioSource> sources = new List<AudioSource>();

	void Awake()
	{
		instance = this;
	}

	public bool SoundEnabled() { return soundEnabled; }

	public bool MusicEnabled() { return musicEnabled; }

	public void PlaySoundFromResources(string path)
	{
		PlaySoundFromResources(path, null, false, 1f, false, false, 1f);
	}

	public void PlaySoundFromResources(string path, bool oneShot, float volume = 1f, bool randomPitch = false)
	{
		PlaySoundFromResources(path, null, oneShot, volume, randomPitch, false, 1f);
	}

	public void PlaySoundFromResources(string path, AudioSource source)
	{
		PlaySoundFromResources(path, source, false, 1f, false, false, 1f);
	}

	public void PlaySoundFromResources(string[] paths, AudioSource source)
	{
		PlaySoundFromResources(paths[Random.Range(0, paths.Length)], source);
	}

	/// <summary>
	/// oneShot plays over whatever the source plays; otherwise the clip replaces it. randomPitch
	/// varies the pitch by up to 10%.
	/// </summary>
	public void PlaySoundFromResources(string path, AudioSource source, bool oneShot, float volume, bool randomPitch, bool loop, float pitch)
	{
		if (!soundEnabled) return;
		AudioClip clip;
		if (!clips.TryGetValue(path, out clip)) {
			clip = (AudioClip)Resources.Load(path, typeof(AudioClip));
			clips[path] = clip;
		}
		if (source == null) source = FreeSource();
		source.pitch = randomPitch ? pitch * Random.Range(0.9f, 1.1f) : pitch;
		if (oneShot) {
			source.PlayOneShot(clip, volume);
			return;
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play();
	}

	public void PlaySoundFromResourcesDelayed(string path, AudioSource source, float delay, bool oneShot, float volume = 1f, bool randomPitch = false)
	{
		StartCoroutine(PlayDelayed(path, source, delay, oneShot, volume, randomPitch));
	}

	/// <summary>
	/// Waits in real time, so a paused game still hears it.
	/// </summary>
	private IEnumerator PlayDelayed(string path, AudioSource source, float delay, bool oneShot, float volume, bool randomPitch)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - start < delay) yield return null;
		PlaySoundFromResources(path, source, oneShot, volume, randomPitch, false, 1f);
	}

	private AudioSource FreeSource()
	{
		foreach (AudioSource source in sources) {
			if (!source.isPlaying) return source;
		}
		AudioSource added = gameObject.AddComponent<AudioSource>();
		sources.Add(added);
		return added;
	}

	/// <summary>
	/// Stops its own sources and lets go of the loaded clips (before an ad or offerwall takes the screen).
	/// </summary>
	public void ExplicitUnload()
	{
		foreach (AudioSource source in sources) source.Stop();
		clips.Clear();
	}
}
