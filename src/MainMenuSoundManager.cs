/*
 * Plays menu music and button sounds on two audio sources, following the Music and Sound
 * preferences in PlayerPrefs. Update re-reads both keys every frame to mute or unmute the sources,
 * so a toggle saved elsewhere takes effect on the next frame. PlaySound and PlayMusic also skip
 * playback outright when their key is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuSoundManager : MonoBehaviour {

	public AudioClip buttonClickSound;
	public AudioClip menuMusic;
	public AudioClip Bell;
	public AudioSource SoundAudioSource;
	public AudioSource MusicAudioSource;

	int mSoundPreviousID;
	int mSoundCurrentID;

	// Use this for initialization
	void Start () {
		PlayMusic (0);
	}
	
	// Update is called once per frame
	void Update () {
		if (PlayerPrefs.GetInt (GameConstants.Music, 1) == 1) {
			MusicAudioSource.mute = false;
		} 
		else 
		{
			MusicAudioSource.mute = true;
		}

		if (PlayerPrefs.GetInt (GameConstants.Sound, 1) == 1) {
			SoundAudioSource.mute = false;
		} 
		else 
		{
			SoundAudioSource.mute = true;
		}
	}

	public void PlaySound(int pSoundID) {
		if (PlayerPrefs.GetInt (GameConstants.Sound, 1) == 0) {
			return;
		}
		// Only IDs 0 and 1 play and any other ID is ignored; sounds share one source, so a new
		// sound replaces one still playing.
		switch (pSoundID) {
		case 0:
			StartCoroutine (PlaySoundWithDelay (buttonClickSound, 0, false, 1, 1));
			break;
		case 1:
			StartCoroutine (PlaySoundWithDelay (Bell, 0, false, 1, 1));
			break;
		}
	}

	public void PlayMusic(int pMusicID) {
		if (PlayerPrefs.GetInt (GameConstants.Music, 1) == 0) {
			return;
		}
		MusicAudioSource.mute = false;
        switch (pMusicID)
        {
		// Only ID 0 is handled, starting the menu music on a loop; other IDs leave the current
		// music as it is.
		case 0:
			MusicAudioSource.clip = menuMusic;
			MusicAudioSource.volume = 1;
			MusicAudioSource.loop = true;
			MusicAudioSource.Play ();
			break;


		default:
			break;

		}
	}

	IEnumerator PlaySoundWithDelay(AudioClip pSound, float pDelay, bool pLooped, float pPitch, float volum)
	{
		yield return new WaitForSeconds(pDelay);

		SoundAudioSource.clip = pSound;
		SoundAudioSource.loop = pLooped;
		SoundAudioSource.pitch = pPitch;
		SoundAudioSource.volume = volum;
		SoundAudioSource.mute = false;
		SoundAudioSource.Play();
		yield return new WaitForSeconds (pSound.length);
	}
}
