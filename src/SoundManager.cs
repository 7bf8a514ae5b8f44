/*
 * Plays the result music or a random voice-over clip through the two audio sources. Each is
 * skipped while its PlayerPrefs switch, Music or Sound, is 0; a missing key counts as on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip levelFailedMusic;
	public AudioClip levelCompleteMusic;
	public AudioClip[] voiceOverSounds;
	public AudioSource SoundAudioSource;
	public AudioSource MusicAudioSource;

	public void PlayMusic(int pMusicID) {
		if (PlayerPrefs.GetInt (GameConstants.Music, 1) == 0) {
			return;
		}
		// Only IDs 2 and 3 pick a clip; any other ID plays nothing.
		switch (pMusicID) {
		case 2:
			MusicAudioSource.clip = levelFailedMusic;
			break;
		case 3:
			MusicAudioSource.clip = levelCompleteMusic;
			break;
		default:
			return;
		}
		MusicAudioSource.loop = false;
		MusicAudioSource.Play ();
	}

	public void PlayVoiceOverSound() {
		if (PlayerPrefs.GetInt (GameConstants.Sound, 1) == 0) {
			return;
		}
		SoundAudioSource.clip = voiceOverSounds [Random.Range (0, voiceOverSounds.Length)];
		SoundAudioSource.Play ();
	}
}
