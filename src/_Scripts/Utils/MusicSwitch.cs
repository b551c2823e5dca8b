/*
 * Enables or stops one AudioSource to follow the music setting, at Awake and again on each Switch
 * call.
 */
using UnityEngine;
using LorvaTo.Ragerun;

public class MusicSwitch : MonoBehaviour  
{
	public AudioSource Audio;
	void Awake()
	{
		Switch();
	}
	
	public void Switch()
	{
		if(Audio == null){
			return;
		}
		if(GameSettings.IsMusicOn){
			Audio.enabled = true;
			if(!Audio.isPlaying && Audio.playOnAwake){
				Audio.Play();
			}
		}else{
			Audio.Stop();
			Audio.enabled = false;
		}
	}
}
