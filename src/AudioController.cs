/*
 * Plays background music on one shared source and sound effects on a pool of sources cloned from
 * ResAndObj.soundAudio under ResAndObj.audios. Volume and mute settings come from the profile of
 * UIMidlt.myMidlt. Idle pooled sources are reused before new ones are cloned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioController : MonoBehaviour {
	private List<AudioSource> sounds = new List<AudioSource>();

	public void PlayBackground(AudioClip clip)
	{
		var audioSource = ResAndObj.backgroundAudio.GetComponent<AudioSource> ();
		// Restarts only when stopped or when the clip differs, so repeated calls do not restart
		// the current track.
		if (!audioSource.isPlaying || audioSource.clip != clip) {
					audioSource.clip = clip;
					audioSource.Play ();
				}
	}

	//淡入淡出
	public IEnumerator FadeOutToBackground(AudioClip clip){
		var audio = ResAndObj.backgroundAudio.GetComponent<AudioSource>();
		while (audio.volume > 0)
		{
			audio.volume -= 0.01f;
			yield return 0;
		}
		for (int i = 0; i < 100; i++)
		{
			yield return 0;
		}
		audio.volume = UIMidlt.myMidlt.getProfile().bgvalue;
		audio.clip = clip;
		audio.Play();
	}

	public void StopBackground()
	{
		ResAndObj.backgroundAudio.GetComponent<AudioSource>().Stop();
	}
	public void PlaySound(AudioClip clip)
	{
		AudioSource source = null;
		// A new clone is made only when every pooled source is busy.
		foreach (AudioSource s in sounds)
		{
			if (!s.isPlaying)
			{
				source = s;
				break;
			}
		}
		if (source == null)
		{
			source = (GameObject.Instantiate(ResAndObj.soundAudio) as Transform).GetComponent<AudioSource>();
		}
		
		source.name = clip.name;
		source.transform.parent = ResAndObj.audios;
		source.clip = clip;
		source.Play();
		
		if (sounds == null)
		{
			sounds = new List<AudioSource>();
		}
		// Keeps a reused source from being listed twice.
		if (!sounds.Contains(source))
		{
			sounds.Add(source);
		}

	}
	public void EnableBackground(){
		ResAndObj.backgroundAudio.GetComponent<AudioSource> ().mute = !UIMidlt.myMidlt.getProfile().bgmusicflag;
	}
	public void EnableSound(){
		foreach (Transform s in ResAndObj.audios)
		{
			if (s.name != "Background")
			{
				s.GetComponent<AudioSource>().mute = !UIMidlt.myMidlt.getProfile().musicflag;
			}
		}
	}
	public void SetBackgroundValue(){
		ResAndObj.backgroundAudio.GetComponent<AudioSource>().volume = UIMidlt.myMidlt.getProfile().bgvalue;
	}
	public void SetSoundValue(){
		foreach (Transform s in ResAndObj.audios)
		{
			if (s.name != "Background")
			{
				s.GetComponent<AudioSource>().volume = UIMidlt.myMidlt.getProfile().musicvalue;
			}
		}
	}
	public void ClearSounds()
	{
		foreach (AudioSource s in sounds)
		{
			GameObject.Destroy(s.gameObject);
		}
		// Emptying the list stops PlaySound from reusing destroyed sources.
		sounds.Clear();
	}
}
