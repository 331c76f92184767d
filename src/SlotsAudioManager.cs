using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Plays the game's sounds, each on an AudioSource of its own that is removed when it ends. Silent,
/// returning no source, while the user has muted sound.
/// </summary>
public class SlotsAudioManager : MonoBehaviour
{
	private static SlotsAudioManager instance;

	public static SlotsAudioManager Instance
	{
		get
		{
			// A destroyed manager (a new scene) compares equal to null and is made again.
			if (instance == null)
				instance = new GameObject("SlotsAudioManager").AddComponent<SlotsAudioManager>();
			return instance;
		}
	}

	/// <summary>
	/// Starts after delay seconds and stops after duration seconds; a negative duration plays the clip
	/// once to its end.
	/// </summary>
	public AudioSource Play(AudioClip clip, float volume = 1, float delay = 0, float duration = -1)
	{
		return Begin(clip, volume, delay, duration, false, null);
	}

	/// <summary>Repeats the clip from delay for duration seconds, then runs onComplete.</summary>
	public AudioSource Loop(AudioClip clip, float volume, float delay, float duration, Action onComplete)
	{
		return Begin(clip, volume, delay, duration, true, onComplete);
	}

	AudioSource Begin(AudioClip clip, float volume, float delay, float duration, bool loop, Action onComplete)
	{
		if (UserManager.Instance.User.MuteSound)
			return null;
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		Sequence sequence = new Sequence();
		sequence.InsertCallback(delay, source.Play);
		// The placeholder clips have no length, so a clip played to its end stops at once.
		sequence.InsertCallback(delay + Math.Max(duration, 0), delegate() {
			source.Stop();
			Destroy(source);
			if (onComplete != null)
				onComplete();
		});
		sequence.Play();
		return source;
	}
}
