/*
 * Plays one-shot combat sounds on the object's AudioSource. Each request is dropped if that source
 * is already playing, so these sounds never overlap.
 */
using UnityEngine;

public class gladiatorSound : MonoBehaviour
{
	public AudioClip stepClips;
	public AudioClip wooshClips;
	public AudioClip beHitScreechClips;
	public AudioClip hitFleshClips;
	public AudioClip[] soundEffectClips;
	public void playStep()
	{
		if (!audio.isPlaying)
		{
			audio.PlayOneShot(stepClips);
		}
	}
	
	public void playWoosh()
	{
		if (!audio.isPlaying)
		{
			audio.PlayOneShot(wooshClips);
		}
	}
	
	public void playBeHitScreech()
	{
		if (!audio.isPlaying)
		{
			audio.PlayOneShot(beHitScreechClips);
		}
	}
	
	public void playHit()
	{
		if (!audio.isPlaying)
		{
			audio.PlayOneShot(hitFleshClips);
		}
	}
	
	public void playSoundEffect(int idx)
	{
		// A missing array, an index past the end or an empty slot makes the call return silently.
		if (soundEffectClips == null || idx >= soundEffectClips.Length || soundEffectClips[idx] == null)
		{
			return;
		}
		if (!audio.isPlaying)
		{
			audio.PlayOneShot(soundEffectClips[idx]);
		}
	}
}
