using UnityEngine;

/// <summary>
/// Plays music and sound streams on the scene's audio sources, and one-shot sounds at a point.
/// </summary>
public static class AudioController
{
	public static void PlayMusic(AudioSource source, AudioClip clip, bool loop)
	{
		source.clip = clip;
		source.loop = loop;
		source.Play();
	}

	public static void StopMusic(AudioSource source)
	{
		source.Stop();
	}

	public static void PlayStream(AudioSource source, AudioClip clip, bool loop = false)
	{
		PlayMusic(source, clip, loop);
	}

	public static void StopStream(AudioSource source)
	{
		source.Stop();
	}

	public static void PlaySound(AudioClip clip, Vector3 position = new Vector3())
	{
		AudioSource.PlayClipAtPoint(clip, position);
	}
}
