/*
 * Wraps an AudioSource to play one clip from a set, chosen in turn or at random, with an optional
 * random pitch. It tracks the pause state itself, so Play resumes a paused sound instead of
 * restarting it. Play, Pause, UnPause, Stop and SetPitch return quietly when no AudioSource is
 * assigned.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameAudio : MonoBehaviour {

	[Header("References")]
	public AudioSource audioSource;

	[Header("Parameters")]
	public AudioClip[] audioClips;
	public bool randomizeOrder;
	[Range(0f, 1f)] public float pitchRandomness;

	[HideInInspector] public bool isPaused;

	public bool isPlaying
	{
		get
		{
			return audioSource.isPlaying;
		}
	}

	/// <summary>
	/// Index of the next clip in sequential mode. It wraps modulo the clip count, so three clips
	/// play as 0, 1, 2, 0.
	/// </summary>
	int clipIndex;

	public void Play (float delay = 0f)
	{
		if (audioSource == null)
		{
			return;
		}

		// if we don't have any audio attached
		// never mind
		if (audioClips == null || audioClips.Length < 1)
		{
			return;
		}

		// select a clip, randomly or in order
		AudioClip clip;
		if (audioClips.Length > 1)
		{
			if(randomizeOrder)
			{
				int choice = Random.Range(0, audioClips.Length);
				clip = audioClips[choice];
			}
			else
			{
				clip = audioClips[clipIndex];
				clipIndex = (clipIndex + 1) % audioClips.Length;
			}
		}
		else
		{
			clip = audioClips[0];
		}
		audioSource.clip = clip;

		//see if we need to randomize the pitch
		if (pitchRandomness > 0f)
		{
			audioSource.pitch = Random.Range (1f-pitchRandomness, 1f+pitchRandomness);
		}

		// A paused source is resumed and the delay is ignored; any branch leaves isPaused false.
		if (isPaused)
		{
			audioSource.UnPause();
		}
		else if (delay > 0f)
		{
			audioSource.PlayDelayed(delay);
		}
		else
		{
			audioSource.Play();
		}

		isPaused = false;
	}

	public void Pause()
	{
		if (audioSource == null)
		{
			return;
		}

		audioSource.Pause();
		isPaused = true;
	}

	public void UnPause()
	{
		if (audioSource == null)
		{
			return;
		}

		audioSource.UnPause();
		isPaused = false;
	}

	public void Stop()
	{
		if (audioSource == null)
		{
			return;
		}

		audioSource.Stop();
		isPaused = false;
	}

	public void Mute()
	{
		audioSource.mute = true;
	}

	public void UnMute()
	{
		audioSource.mute = false;
	}

	public void SetPitch(float pitch)
	{
		if (audioSource == null)
		{
			return;
		}

		audioSource.pitch = pitch;
	}
}
