/*
 * Plays one-shot sounds at a point, and plays music through one AudioSource that is made on the
 * first PlayMusic and reused, with its clip and loop reset on every call.
 */
using UnityEngine;

public static class AudioController {

	static AudioSource musicSource;

	public static void PlaySound(AudioClip clip, Vector3 position){
		AudioSource.PlayClipAtPoint (clip, position);
	}

	public static void PlayMusic(bool on, AudioClip clip, bool loop){
		if(!musicSource)
			musicSource = new GameObject ("Music").AddComponent<AudioSource> ();
		musicSource.clip = clip;
		musicSource.loop = loop;
		if(on)
			musicSource.Play ();
		else musicSource.Stop ();
	}
}
