using UnityEngine;
using System.Collections.Generic;
using LorvaTo.Ragerun;

/// <summary>
/// Plays the UI's sounds on their own objects, when the sound setting is on. A sound kept with
/// PlayAudioAndSave is stopped and destroyed by its id.
/// </summary>
public static class GlobalAudioPlay
{
	private static int nextId = 0;
	private static Dictionary<int, AudioSource> saved = new Dictionary<int, AudioSource>();

	public static void PlayAudio(string _audio)
	{
		if(string.IsNullOrEmpty(_audio))
		{
			return;
		}
		PlayAudio(ResourceLoader.LoadAudioClip(_audio));
	}

	public static void PlayAudio(AudioClip _clip)
	{
		AudioSource source = Play(_clip, false);
		if(source != null)
		{
			// A one-shot sound's object is destroyed once the clip's length has passed.
			Object.Destroy(source.gameObject, _clip.length);
		}
	}

	public static int PlayAudioAndSave(AudioClip _clip, bool _loop)
	{
		AudioSource source = Play(_clip, _loop);
		if(source == null)
		{
			// -1 means nothing played (no clip, or audio off); StopAndDestroy ignores it.
			return -1;
		}
		// Ids start at 1 and are never reused.
		int id = ++nextId;
		saved[id] = source;
		return id;
	}

	public static void StopAndDestroy(int _id)
	{
		AudioSource source;
		if(!saved.TryGetValue(_id, out source))
		{
			return;
		}
		saved.Remove(_id);
		// A source destroyed elsewhere compares equal to null in Unity, so only the entry is
		// dropped.
		if(source != null)
		{
			source.Stop();
			Object.Destroy(source.gameObject);
		}
	}

	private static AudioSource Play(AudioClip _clip, bool _loop)
	{
		// With audio off no object is made and callers get null.
		if(_clip == null || !GameSettings.IsAudioOn)
		{
			return null;
		}
		GameObject go = new GameObject("GlobalAudio_" + _clip.name);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = _clip;
		source.loop = _loop;
		source.Play();
		return source;
	}
}
